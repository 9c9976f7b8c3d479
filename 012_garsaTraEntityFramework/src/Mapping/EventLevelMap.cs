/*
 * Maps EventLevel to tb_EventLevel, keyed by an EventLevelID that the application supplies rather
 * than the database.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EventLevelMap : EntityTypeConfiguration<EventLevel>
    {
        /// <summary>
        /// DatabaseGeneratedOption.None makes EF send the ID set on the entity in each INSERT and
        /// not read one back, so a new EventLevel needs its ID assigned first. EventLogMap points
        /// EventLog rows at these IDs.
        /// </summary>
        public EventLevelMap()
        {
            // Primary Key
            this.HasKey(t => t.EventLevelID);

            // Properties
            this.Property(t => t.EventLevelID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_EventLevel");
            this.Property(t => t.EventLevelID).HasColumnName("EventLevelID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
