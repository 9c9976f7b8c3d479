/*
 * Stores Site entities in tb_Site for the Entity Framework code-first model. The constructor
 * records SiteGUID as the only key, the required flags and length caps on the text columns, fixed
 * column names, and an optional link to Address. Entity Framework applies these settings when it
 * builds its model and checks values against them before saving.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class SiteMap : EntityTypeConfiguration<Site>
    {
        public SiteMap()
        {
            // Primary Key
            this.HasKey(t => t.SiteGUID);

            // Properties
            this.Property(t => t.HolderType)
                .IsRequired()
                .HasMaxLength(1);

            // Caps count characters. A Name of 151 characters exceeds the 150 set here and fails
            // Entity Framework's validation on save, while 150 passes.
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(150);

            this.Property(t => t.SiteNumber)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.ContactName)
                .IsRequired()
                .HasMaxLength(200);

            // Notes may not be null, but no cap is set on it here. Its size therefore comes from
            // the provider's default for strings.
            this.Property(t => t.Notes)
                .IsRequired();

            // Neither device-name column is marked required, so both can stay null. Only their
            // length is capped, at 255.
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            // Table & Column Mappings
            this.ToTable("tb_Site");
            // Naming each column explicitly keeps the table's column names fixed even if a
            // property in the entity class is renamed.
            this.Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            this.Property(t => t.HolderType).HasColumnName("HolderType");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.SiteNumber).HasColumnName("SiteNumber");
            // AddressGUID is the foreign key for the optional Address link configured below. A
            // Site may have no Address, and Address.Site lists the Sites pointing at it.
            this.Property(t => t.AddressGUID).HasColumnName("AddressGUID");
            this.Property(t => t.ContactName).HasColumnName("ContactName");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.Notes).HasColumnName("Notes");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.OtherData).HasColumnName("OtherData");
            this.Property(t => t.Cost).HasColumnName("Cost");
            this.Property(t => t.Certified).HasColumnName("Certified");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
            this.Property(t => t.FollowsDST).HasColumnName("FollowsDST");
            this.Property(t => t.AlwaysIncludeInGroups).HasColumnName("AlwaysIncludeInGroups");

            // Relationships
            this.HasOptional(t => t.Address)
                .WithMany(t => t.Site)
                .HasForeignKey(d => d.AddressGUID);
        }
    }
}
