/*
 * Maps Export to tb_Export, with ExportGUID as its key, three required 50-character text fields,
 * date columns and a required link to ExportType.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ExportMap : EntityTypeConfiguration<Export>
    {
        public ExportMap()
        {
            // Primary Key
            this.HasKey(t => t.ExportGUID);

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // User is a required string of at most 50 characters, stored in a column also named
            // User.
            this.Property(t => t.User)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_Export");
            // ExporterGUID and the StartDate/StopDate pair are plain columns here; only
            // ExportTypeID takes part in a relationship.
            this.Property(t => t.ExportGUID).HasColumnName("ExportGUID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.ExportTypeID).HasColumnName("ExportTypeID");
            this.Property(t => t.DateExported).HasColumnName("DateExported");
            this.Property(t => t.ExporterGUID).HasColumnName("ExporterGUID");
            this.Property(t => t.StartDate).HasColumnName("StartDate");
            this.Property(t => t.StopDate).HasColumnName("StopDate");
            // ExportTypeID must match an ExportType row. ExportTypeMap marks that key as not
            // database-generated, so the value here is the ID the application gave that type.
            this.Property(t => t.User).HasColumnName("User");

            // Relationships
            this.HasRequired(t => t.ExportType)
                .WithMany(t => t.Export)
                .HasForeignKey(d => d.ExportTypeID);
        }
    }
}
