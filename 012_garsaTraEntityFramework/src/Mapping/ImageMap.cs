/*
 * Maps Image to tb_Image, with ImageGUID as its key and EntityImage and CreatedDate as ordinary
 * columns.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ImageMap : EntityTypeConfiguration<Image>
    {
        public ImageMap()
        {
            // Primary Key
            this.HasKey(t => t.ImageGUID);

            // Properties
            // Table & Column Mappings
            this.ToTable("tb_Image");
            this.Property(t => t.ImageGUID).HasColumnName("ImageGUID");
            // No length or required rule is set for EntityImage, so its limits come from the
            // entity type and EF conventions.
            this.Property(t => t.EntityImage).HasColumnName("EntityImage");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
        }
    }
}
