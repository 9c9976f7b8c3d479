/*
 * Maps the Material entity onto the Material table, setting its key, length limits, column names
 * and links to a unit of measure and a category. A material must have a UOM but may lack a
 * category, and both of those sides list their materials through a Materials collection. The
 * MaterialImages and MaterialVendors collections are configured in the join maps, not here.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;
namespace garsaTra.EntityFramework.Mapping
{
	public class MaterialMap : EntityTypeConfiguration<Material>
	{
		public MaterialMap()
		{
			this.HasKey(t => t.MaterialGUID);
			// Name is required and limited to 100 characters, and Description is optional and
			// limited to 200; this map sets no limit on Note.
			this.Property(t => t.Name).IsRequired().HasMaxLength(100);
			this.Property(t => t.Description).HasMaxLength(200);
			this.Property(t => t.CreatedDeviceName).HasMaxLength(255);
			this.Property(t => t.ModifiedDeviceName).HasMaxLength(255);
			// Table & Column Mappings
			this.ToTable("Material");

			this.Property(t => t.MaterialGUID).HasColumnName("MaterialGUID");
			this.Property(t => t.Name).HasColumnName("Name");
			this.Property(t => t.Description).HasColumnName("Description");
			this.Property(t => t.Note).HasColumnName("Note");
			// Cost and MaterialNumber receive only a column name, so their store type and
			// precision follow EF conventions for the property type.
			this.Property(t => t.Cost).HasColumnName("Cost");
			this.Property(t => t.UOMGUID).HasColumnName("UOMGUID");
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
			this.Property(t => t.MaterialNumber).HasColumnName("MaterialNumber");

			// Relationships
			this.HasOptional(t => t.Categories)
				.WithMany(t => t.Materials)
				.HasForeignKey(d => d.CategoryGUID);
			// The UOM link is required, so UOMGUID cannot be null and every saved material must
			// reference an existing UOM row, while CategoryGUID may stay null.
			this.HasRequired(t => t.UOM)
				.WithMany(t => t.Materials)
				.HasForeignKey(d => d.UOMGUID);
		}
	}
}
