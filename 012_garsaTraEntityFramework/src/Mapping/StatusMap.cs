/*
 * Maps Status lookup rows to tb_Status, keyed on StatusID. Description must be present and is
 * capped at 50 characters, and column names are pinned to the property names.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class StatusMap : EntityTypeConfiguration<Status>
    {
        public StatusMap()
        {
            // Primary Key
            this.HasKey(t => t.StatusID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_Status");
            this.Property(t => t.StatusID).HasColumnName("StatusID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
