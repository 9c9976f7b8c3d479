/*
 * Maps Vendor to a table named plain "Vendor", keyed by VendorGUID, with contact fields, the same
 * created and modified audit columns as UOM, and two optional parents. Name (at most 50) and
 * ContactName (at most 200) are required. The remaining contact fields, Note, AccountNumber and
 * VendorNumber get only column names and keep EF's defaults.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class VendorMap : EntityTypeConfiguration<Vendor>
    {
        public VendorMap()
        {
            // Primary Key
            this.HasKey(t => t.VendorGUID);

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // The device names may be null and hold at most 255 characters, as in UOMMap's audit
            // columns.
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            // Because ContactName is required, a vendor without a contact must still carry a
            // non-null value; the 200-character limit matches PocketClockSite.ContactName.
            this.Property(t => t.ContactName)
                .IsRequired()
                .HasMaxLength(200);

            // Table & Column Mappings
            this.ToTable("Vendor");
            this.Property(t => t.VendorGUID).HasColumnName("VendorGUID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.AddressGUID).HasColumnName("AddressGUID");
            this.Property(t => t.Note).HasColumnName("Note");
            this.Property(t => t.AccountNumber).HasColumnName("AccountNumber");
            this.Property(t => t.CategoryGUID).HasColumnName("CategoryGUID");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
            this.Property(t => t.ContactName).HasColumnName("ContactName");
            this.Property(t => t.ContactPhone).HasColumnName("ContactPhone");
            this.Property(t => t.ContactFax).HasColumnName("ContactFax");
            this.Property(t => t.ContactEmail).HasColumnName("ContactEmail");
            this.Property(t => t.VendorNumber).HasColumnName("VendorNumber");

            // Relationships
            this.HasOptional(t => t.Categories)
                .WithMany(t => t.Vendors)
                .HasForeignKey(d => d.CategoryGUID);
            // Categories and Addresses each point at one row despite their plural names. The
            // Vendors collection on the other side lists every vendor that uses that category or
            // address, and a null CategoryGUID or AddressGUID leaves the vendor without one.
            this.HasOptional(t => t.Addresses)
                .WithMany(t => t.Vendors)
                .HasForeignKey(d => d.AddressGUID);
        }
    }
}
