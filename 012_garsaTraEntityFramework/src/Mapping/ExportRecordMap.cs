/*
 * Maps ExportRecord to tb_ExportRecord as a link row keyed by the pair ExportGUID and
 * TimeRecordGUID, with ExportGUID tied to a required Export.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ExportRecordMap : EntityTypeConfiguration<ExportRecord>
    {
        public ExportRecordMap()
        {
            // Primary Key
            this.HasKey(t => new { t.ExportGUID, t.TimeRecordGUID });

            // Properties
            // Table & Column Mappings
            this.ToTable("tb_ExportRecord");
            // The key lists ExportGUID first, so Find takes (exportGuid, timeRecordGuid). One time
            // record can appear in many exports, but only once per export.
            this.Property(t => t.ExportGUID).HasColumnName("ExportGUID");
            this.Property(t => t.TimeRecordGUID).HasColumnName("TimeRecordGUID");

            // Relationships
            this.HasRequired(t => t.Export)
                .WithMany(t => t.ExportRecord)
                .HasForeignKey(d => d.ExportGUID);
        }
    }
}
