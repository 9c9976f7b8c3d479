/*
 * Maps the CustomRateAndPrice entity for Entity Framework 6: its key, fixed column names, length
 * caps on the device-name, REG, OT1 and OT2 columns, and five required links. Each rate row points
 * to one group, one type, one activity, one site and one employee, and each of those entities
 * exposes a CustomRateAndPrices collection of the rows that point back to it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping {
    public class CustomRateAndPriceMap : EntityTypeConfiguration<CustomRateAndPrice> {

        public CustomRateAndPriceMap() {

            // Primary Key
            HasKey(t => t.CustomRateAndPriceGUID);

            // Properties 
            Property(t => t.CreatedDeviceName).HasMaxLength(255);
            Property(t => t.ModifiedDeviceName).HasMaxLength(255);
            Property(t => t.InactivatedDeviceName).HasMaxLength(255);
            // REG, OT1 and OT2 are capped at 30 characters, so longer values fail EF validation on
            // save and generated columns are sized to match.
            Property(t => t.REG).HasMaxLength(30);
            Property(t => t.OT1).HasMaxLength(30);
            Property(t => t.OT2).HasMaxLength(30);

            // Table & Column Mappings 
            ToTable("CustomRateAndPrice");
            Property(t => t.CustomRateAndPriceGUID).HasColumnName("CustomRateAndPriceGUID");
            Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            Property(t => t.CustomRateAndPriceGroupGUID).HasColumnName("CustomRateAndPriceGroupGUID");
            Property(t => t.CustomRateAndPriceTypeID).HasColumnName("CustomRateAndPriceTypeID");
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
            // The three category keys are mapped only as plain columns; unlike the employee,
            // activity and site keys, no relationship is configured for them here, so EF enforces
            // no link for these values.
            Property(t => t.ActivityCategoryGUID).HasColumnName("ActivityCategoryGUID");
            Property(t => t.EmployeeCategoryGUID).HasColumnName("EmployeeCategoryGUID");
            Property(t => t.SiteCategoryGUID).HasColumnName("SiteCategoryGUID");
            Property(t => t.REG).HasColumnName("REG");
            Property(t => t.OT1).HasColumnName("OT1");
            Property(t => t.OT2).HasColumnName("OT2");

            // Relationships
            HasRequired(t => t.CustomRateAndPriceGroup)
                .WithMany(t => t.CustomRateAndPrices)
                .HasForeignKey(d => d.CustomRateAndPriceGroupGUID);
            // HasRequired makes each foreign key non-nullable, so a rate cannot be saved without a
            // group and a type; under EF's default conventions a required one-to-many link also
            // gets cascade delete, so in a database built from this model, deleting a group or
            // type removes its rates.
            HasRequired(t => t.CustomRateAndPriceType)
                .WithMany(t => t.CustomRateAndPrices)
                .HasForeignKey(d => d.CustomRateAndPriceTypeID);
            HasRequired(t => t.Activity)
                .WithMany(t => t.CustomRateAndPrices)
                .HasForeignKey(d => d.ActivityGUID);
            HasRequired(t => t.Site)
                .WithMany(t => t.CustomRateAndPrices)
                .HasForeignKey(d => d.SiteGUID);
            // The employee link follows the same pattern: EmployeeGUID must match an existing
            // employee, and that employee's CustomRateAndPrices collection is filled from rows
            // carrying its key.
            HasRequired(t => t.Employee)
                .WithMany(t => t.CustomRateAndPrices)
                .HasForeignKey(d => d.EmployeeGUID);

        }
    }
}
