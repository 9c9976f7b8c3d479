/*
 * Maps Equipment to tb_Equipment with key EquipmentGUID, required text columns with length limits,
 * audit columns, and two optional links, to EquipmentType and to Site.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EquipmentMap : EntityTypeConfiguration<Equipment>
    {
        public EquipmentMap()
        {
            // Primary Key
            this.HasKey(t => t.EquipmentGUID);

            // Properties
            this.Property(t => t.EquipmentNumber)
                .IsRequired()
                .HasMaxLength(50);

            // Name and Description are limited to 50 characters and AlternateID to 100; a null or
            // longer value fails EF validation when saved.
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.AlternateID)
                .IsRequired()
                .HasMaxLength(100);

            // The device name columns may be null but hold at most 255 characters; Notes, below,
            // must not be null and has no limit.
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            this.Property(t => t.Notes)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("tb_Equipment");
            // Column names repeat the property names, keeping each column fixed if a property is
            // renamed.
            this.Property(t => t.EquipmentGUID).HasColumnName("EquipmentGUID");
            this.Property(t => t.EquipmentNumber).HasColumnName("EquipmentNumber");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.EquipmentTypeGUID).HasColumnName("EquipmentTypeGUID");
            this.Property(t => t.AlternateID).HasColumnName("AlternateID");
            // Rate and Status get no extra rule; whether they accept null follows from their
            // property types.
            this.Property(t => t.Rate).HasColumnName("Rate");
            this.Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
            this.Property(t => t.Notes).HasColumnName("Notes");

            // Relationships
            this.HasOptional(t => t.EquipmentType)
                .WithMany(t => t.Equipment)
                .HasForeignKey(d => d.EquipmentTypeGUID);
            // Both links are HasOptional, so EquipmentTypeGUID and SiteGUID may be null and
            // equipment can exist with no type or site; EF's conventions set no cascade delete for
            // optional relationships.
            this.HasOptional(t => t.Site)
                .WithMany(t => t.Equipment)
                .HasForeignKey(d => d.SiteGUID);
        }
    }
}
