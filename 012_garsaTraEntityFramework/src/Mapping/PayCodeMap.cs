/*
 * Maps the PayCode entity to the PayCodes table with PayCodeGuid as its key. It requires a Name of
 * at most 100 characters, limits the device names to 255 characters and gives explicit names to
 * the columns it lists. No relationships are configured here.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PayCodeMap : EntityTypeConfiguration<PayCode>
    {
        public PayCodeMap()
        {
            // Primary Key
            this.HasKey(t => t.PayCodeGuid);

            // Properties
            this.Property(t => t.Name)
	            .IsRequired()
	            .HasMaxLength(100);

            this.Property(t => t.CreatedDeviceName)
	            .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
	            .HasMaxLength(255);

            // Table & Column Mappings
            this.ToTable("PayCodes");
            // Naming each column explicitly keeps the table layout fixed even if a property is
            // renamed, because the string sets the column and the property name does not.
            this.Property(t => t.PayCodeGuid).HasColumnName("PayCodeGuid");
            this.Property(t => t.Name).HasColumnName("Name");
            // Description has no length or required rule here, so it falls back to the provider's
            // default for its type.
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.Paid).HasColumnName("Paid");
            // PayCodeId is an ordinary column beside the GUID key; nothing in this map makes it
            // unique or generated.
            this.Property(t => t.PayCodeId).HasColumnName("PayCodeId");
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
