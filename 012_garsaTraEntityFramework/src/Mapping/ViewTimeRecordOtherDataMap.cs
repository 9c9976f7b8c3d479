/*
 * Maps the ViewTimeRecordOtherData entity to the vw_TimeRecordOtherData view using the Entity
 * Framework fluent API. Each time record has start and stop values: site coordinates, a fence
 * radius, recorded coordinates, a distance, a blob flag and extra data. The key combines
 * TimeRecordGUID with the two has-coordinate flags, and each property binds to a like-named
 * column.
 */
namespace garsaTra.EntityFramework.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;
    using garsaTra.EntityFramework.Entities;

    public class ViewTimeRecordOtherDataMap : EntityTypeConfiguration<ViewTimeRecordOtherData>
    {
        public ViewTimeRecordOtherDataMap()
        {
            // Primary Key
            this.HasKey(t => new { t.TimeRecordGUID, t.StartHasGEOCoordinate, t.StopHasGEOCoordinate });

            // Both flag columns are key members. Marking them as not database-generated tells
            // Entity Framework that their values come from the entity, not from the store.
            this.Property(t => t.StartHasGEOCoordinate)
				.HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

			this.Property(t => t.StopHasGEOCoordinate)
				.HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // Table & Column Mappings
            this.ToTable("vw_TimeRecordOtherData");
            
            // The Start and Stop columns form two parallel sets of the same nine fields. Keep both
            // lists aligned with the view when either changes.
            this.Property(t => t.TimeRecordGUID).HasColumnName("TimeRecordGUID");
            this.Property(t => t.StartSiteLatitude).HasColumnName("StartSiteLatitude");
            this.Property(t => t.StartSiteLongitude).HasColumnName("StartSiteLongitude");
            this.Property(t => t.StartGEOFenceRadius).HasColumnName("StartGEOFenceRadius");
            this.Property(t => t.StartHasGEOCoordinate).HasColumnName("StartHasGEOCoordinate");
            this.Property(t => t.StartLatitude).HasColumnName("StartLatitude");
            this.Property(t => t.StartLongitude).HasColumnName("StartLongitude");
            this.Property(t => t.StartDistance).HasColumnName("StartDistance");
            this.Property(t => t.StartHasBlobs).HasColumnName("StartHasBlobs");
            this.Property(t => t.StartOtherData).HasColumnName("StartOtherData");
            this.Property(t => t.StopSiteLatitude).HasColumnName("StopSiteLatitude");
            this.Property(t => t.StopSiteLongitude).HasColumnName("StopSiteLongitude");
            this.Property(t => t.StopGEOFenceRadius).HasColumnName("StopGEOFenceRadius");
            // StopHasGEOCoordinate is part of the key. Two view rows for one time record that
            // differ only in this flag or in the start flag therefore count as separate entities.
            this.Property(t => t.StopHasGEOCoordinate).HasColumnName("StopHasGEOCoordinate");
            this.Property(t => t.StopLatitude).HasColumnName("StopLatitude");
            this.Property(t => t.StopLongitude).HasColumnName("StopLongitude");
            this.Property(t => t.StopDistance).HasColumnName("StopDistance");
            this.Property(t => t.StopHasBlobs).HasColumnName("StopHasBlobs");
            this.Property(t => t.StopOtherData).HasColumnName("StopOtherData");
        }
    }
}
