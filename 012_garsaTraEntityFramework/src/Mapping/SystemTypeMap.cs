/*
 * Maps SystemType onto the SystemTypes table with SystemTypeID as key and a required Description
 * of up to 50 characters.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class SystemTypeMap : EntityTypeConfiguration<SystemType>
    {
        public SystemTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.SystemTypeID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("SystemTypes");
            // Unlike the tb_ tables, this table name has no prefix, as with StoryBoardVersions.
            this.Property(t => t.SystemTypeID).HasColumnName("SystemTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
