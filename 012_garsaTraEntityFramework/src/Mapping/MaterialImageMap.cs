/*
 * Maps MaterialImage, the join between a Material and an Image, onto the MaterialImage table. It
 * sets a composite key and creation and modification audit columns. Each row must reference both a
 * material and an image, and each side reaches its rows through a MaterialImages collection.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;
namespace garsaTra.EntityFramework.Mapping
{
	public class MaterialImageMap : EntityTypeConfiguration<MaterialImage>
	{
		/// <summary>
		/// With the key (MaterialGUID, ImageGUID), a given image can be attached to a given
		/// material only once, and Find takes the two values in that order.
		/// </summary>
		public MaterialImageMap()
		{
			// Primary Key
			this.HasKey(t => new { t.MaterialGUID, t.ImageGUID });

			// Table & Column Mappings
			this.ToTable("MaterialImage");
			this.Property(t => t.MaterialGUID).HasColumnName("MaterialGUID");
			this.Property(t => t.ImageGUID).HasColumnName("ImageGUID");
			this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
			this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
			this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
			this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
			this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
			this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
			this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
			this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");

			// Relationships
			this.HasRequired(t => t.Images)
				.WithMany(t => t.MaterialImages)
				.HasForeignKey(d => d.ImageGUID);
			// Images and Materials are single references despite their plural names: each row
			// points to one image and one material.
			this.HasRequired(t => t.Materials)
				.WithMany(t => t.MaterialImages)
				.HasForeignKey(d => d.MaterialGUID);

		}
	}
}
