/*
 * Configures how Entity Framework 6 maps the ItemUsage entity: its key, column names, column size
 * and precision, and four many-to-one links to Budget, Material, Site and Employee. All settings
 * are applied in the constructor, so they take effect once an instance is added to a model
 * builder's configurations.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ItemUsageMap : EntityTypeConfiguration<ItemUsage>
    {
        public ItemUsageMap()
        {
            // Primary Key
            this.HasKey(t => t.ItemUsageGUID);

            // Properties
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            // Precision 14 with scale 3 allows 11 digits before the decimal point and 3 after,
            // e.g. 12345678901.234; a fourth decimal does not fit the column.
            this.Property(t => t.QtyUsed)
                .HasPrecision(14, 3);

            // Table & Column Mappings
            this.ToTable("ItemUsage");
            // Each column name equals its property name, which EF would infer anyway; stating it
            // keeps the column fixed if a property is renamed.
            this.Property(t => t.ItemUsageGUID).HasColumnName("ItemUsageGUID");
            this.Property(t => t.MaterialGUID).HasColumnName("MaterialGUID");
            this.Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            this.Property(t => t.BudgetGUID).HasColumnName("BudgetGUID");
            this.Property(t => t.QtyUsed).HasColumnName("QtyUsed");
            this.Property(t => t.Note).HasColumnName("Note");
            this.Property(t => t.ReportedDate).HasColumnName("ReportedDate");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.CreatedAt).HasColumnName("CreatedAt");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
            this.Property(t => t.ModifiedAt).HasColumnName("ModifiedAt");

            // Relationships
            this.HasOptional(t => t.Budget)
                .WithMany(t => t.ItemUsages)
                .HasForeignKey(d => d.BudgetGUID);
            // Material is the only required link here, so every usage row must carry a
            // MaterialGUID that points at an existing Material.
            this.HasRequired(t => t.Material)
                .WithMany(t => t.ItemUsages)
                .HasForeignKey(d => d.MaterialGUID);
            this.HasOptional(t => t.Site)
                .WithMany(t => t.ItemUsages)
                .HasForeignKey(d => d.SiteGUID);
            // The Employee link uses CreatedByGUID as its foreign key, so it points at the
            // creator; ModifiedByGUID is tied to no navigation here.
            this.HasOptional(t => t.Employee)
                .WithMany(t => t.ItemUsages)
                .HasForeignKey(d => d.CreatedByGUID);

        }
    }
}
