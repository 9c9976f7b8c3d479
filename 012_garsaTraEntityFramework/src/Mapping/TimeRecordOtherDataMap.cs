/*
 * Maps TimeRecordOtherData onto tb_TimeRecordOtherData with the Fluent API. Each row attaches
 * required OtherData, along with Latitude, Longitude and HasBlobs columns, to one time record and
 * one TimeRecordOtherDataType.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class TimeRecordOtherDataMap : EntityTypeConfiguration<TimeRecordOtherData>
    {
        public TimeRecordOtherDataMap()
        {
            // Primary Key
            this.HasKey(t => new { t.TimeRecordGUID, t.TimeRecordOtherDataTypeID });

            // Properties
            this.Property(t => t.OtherData)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("tb_TimeRecordOtherData");
            // Because the key combines TimeRecordGUID and TimeRecordOtherDataTypeID, a time record
            // holds at most one row per data type, and a second row with the same pair is a
            // duplicate key.
            this.Property(t => t.TimeRecordGUID).HasColumnName("TimeRecordGUID");
            this.Property(t => t.TimeRecordOtherDataTypeID).HasColumnName("TimeRecordOtherDataTypeID");
            this.Property(t => t.OtherData).HasColumnName("OtherData");
            this.Property(t => t.Latitude).HasColumnName("Latitude");
            this.Property(t => t.Longitude).HasColumnName("Longitude");
            this.Property(t => t.HasBlobs).HasColumnName("HasBlobs");

            // Relationships
            this.HasRequired(t => t.TimeRecord)
                .WithMany(t => t.TimeRecordOtherData)
                .HasForeignKey(d => d.TimeRecordGUID);
            // Both relationships are required, so each row must reference an existing time record
            // and an existing data type.
            this.HasRequired(t => t.TimeRecordOtherDataType)
                .WithMany(t => t.TimeRecordOtherData)
                .HasForeignKey(d => d.TimeRecordOtherDataTypeID);

        }
    }
}
