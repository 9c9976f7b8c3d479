/*
 * Maps ViewAllDevices onto the view vw_AllDevices, keyed by DeviceGUID, with a required serial
 * number of at most 50 characters. TypeID and Status get only column names.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ViewAllDevicesMap : EntityTypeConfiguration<ViewAllDevices>
    {
        public ViewAllDevicesMap()
        {
            // Primary Key
            this.HasKey(t => t.DeviceGUID);

            // Properties
            this.Property(t => t.SerialNumber)
                .IsRequired()
                .HasMaxLength(50);

            // DeviceType is a required string of at most one character, held apart from the TypeID
            // column.
            this.Property(t => t.DeviceType)
                .IsRequired()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable("vw_AllDevices");
            this.Property(t => t.DeviceGUID).HasColumnName("DeviceGUID");
            this.Property(t => t.SerialNumber).HasColumnName("SerialNumber");
            this.Property(t => t.DeviceType).HasColumnName("DeviceType");
            this.Property(t => t.TypeID).HasColumnName("TypeID");
            this.Property(t => t.Status).HasColumnName("Status");
        }
    }
}
