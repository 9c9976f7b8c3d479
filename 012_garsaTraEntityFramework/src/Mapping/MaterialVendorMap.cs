/*
 * Maps MaterialVendor, the join between a Material and a Vendor, onto the MaterialVendor table.
 * Rows are keyed by the pair of GUIDs and carry creation audit columns only, with no modified
 * fields.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;
namespace garsaTra.EntityFramework.Mapping
{
	public class MaterialVendorMap : EntityTypeConfiguration<MaterialVendor>
	{
		/// <summary>
		/// The key (MaterialGUID, VendorGUID) lets a vendor be linked to a given material only
		/// once, and Find takes the values in that order.
		/// </summary>
		public MaterialVendorMap()
		{
			// Primary Key
			this.HasKey(t => new { t.MaterialGUID, t.VendorGUID });

			this.Property(t => t.CreatedDeviceName).HasMaxLength(255);
			// Table & Column Mappings
			this.ToTable("MaterialVendor");
			this.Property(t => t.MaterialGUID).HasColumnName("MaterialGUID");
			this.Property(t => t.VendorGUID).HasColumnName("VendorGUID");
			this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
			this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
			this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
			this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");

			// Relationships
			this.HasRequired(t => t.Material)
				.WithMany(t => t.MaterialVendors)
				.HasForeignKey(d => d.MaterialGUID);
			// Both links are required, so a row cannot be saved unless its material and its vendor
			// both exist.
			this.HasRequired(t => t.Vendor)
				.WithMany(t => t.MaterialVendors)
				.HasForeignKey(d => d.VendorGUID);

		}
	}
}
