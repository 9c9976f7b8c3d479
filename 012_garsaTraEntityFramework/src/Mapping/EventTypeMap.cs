/*
 * Maps EventType to tb_EventType, keyed by an application-assigned EventTypeID, with a required
 * Description of up to 50 characters and an ImportantMessage column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EventTypeMap : EntityTypeConfiguration<EventType>
    {
        /// <summary>
        /// With DatabaseGeneratedOption.None, the EventTypeID set in code is inserted as is. Two
        /// new rows given the same ID collide on the primary key at save.
        /// </summary>
        public EventTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.EventTypeID);

            // Properties
            this.Property(t => t.EventTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_EventType");
            this.Property(t => t.EventTypeID).HasColumnName("EventTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.ImportantMessage).HasColumnName("ImportantMessage");
        }
    }
}
