/*
 * Maps the VendorImage join table, turning each row into a link between one vendor and one image
 * through two required relationships.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class VendorImageMap : EntityTypeConfiguration<VendorImage>
    {
        public VendorImageMap()
        {
            // Primary Key
            this.HasKey(t => new { t.VendorGUID, t.ImageGUID });

            // Table & Column Mappings
            this.ToTable("VendorImage");
            this.Property(t => t.VendorGUID).HasColumnName("VendorGUID");
            this.Property(t => t.ImageGUID).HasColumnName("ImageGUID");

            // Relationships
            this.HasRequired(t => t.Images)
                .WithMany(t => t.VendorImages)
                .HasForeignKey(d => d.ImageGUID);
            // The composite key on both GUIDs lets a vendor reference a given image only once,
            // while each side can still appear in many rows.
            this.HasRequired(t => t.Vendors)
                .WithMany(t => t.VendorImages)
                .HasForeignKey(d => d.VendorGUID);

        }
    }
}
