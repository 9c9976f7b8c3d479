/*
 * Configures how Entity Framework 6 stores the CustomRateAndPriceGroup entity: its key, a
 * description that may not be null, size caps on the three device-name audit columns, and a fixed
 * table and column name for each property. The settings take effect only once an instance is added
 * to a model builder's configuration set.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping {
    public class CustomRateAndPriceGroupMap : EntityTypeConfiguration<CustomRateAndPriceGroup> {

        public CustomRateAndPriceGroupMap() {

            // Primary Key
            HasKey(t => t.CustomRateAndPriceGroupGUID);
            
            // Properties 
            Property(t => t.Description).IsRequired();
            // The created, modified and inactivated device names are each capped at 255
            // characters, which sizes the columns and makes EF validation reject longer strings on
            // save.
            Property(t => t.CreatedDeviceName).HasMaxLength(255);
            Property(t => t.ModifiedDeviceName).HasMaxLength(255);
            Property(t => t.InactivatedDeviceName).HasMaxLength(255);

            // Table & Column Mappings 
            ToTable("CustomRateAndPriceGroup");
            // Each column name is spelled out even where it matches the property, so renaming a
            // property in code does not rename its column; the explicit table name likewise stops
            // EF's pluralizing convention from changing it.
            Property(t => t.CustomRateAndPriceGroupGUID).HasColumnName("CustomRateAndPriceGroupGUID");
            Property(t => t.Description).HasColumnName("Description");
            Property(t => t.Status).HasColumnName("Status");
            Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
            Property(t => t.InactivatedDate).HasColumnName("InactivatedDate");
            Property(t => t.InactivatedByGUID).HasColumnName("InactivatedByGUID");
            Property(t => t.InactivatedDeviceTypeID).HasColumnName("InactivatedDeviceTypeID");
            Property(t => t.InactivatedDeviceName).HasColumnName("InactivatedDeviceName");
        }
    }
}
