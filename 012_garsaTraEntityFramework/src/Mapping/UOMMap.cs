/*
 * Maps UOM to a table named plain "UOM", without the tb_ prefix the policy tables use, keyed by
 * UOMGUID alone. Besides the required Description, it carries audit columns for creation and
 * change: date, user GUID, device type and device name.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class UOMMap : EntityTypeConfiguration<UOM>
    {
        public UOMMap()
        {
            // Primary Key
            this.HasKey(t => t.UOMGUID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Both device names may be null and hold at most 255 characters. The date, user and
            // device-type columns get only column names, so their nullability follows the entity's
            // property types.
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            // Table & Column Mappings
            this.ToTable("UOM");
            this.Property(t => t.UOMGUID).HasColumnName("UOMGUID");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
        }
    }
}
