/*
 * Maps tb_SiteImage rows that link a site to an image, and the composite key allows each site and
 * image pair only once.
 */
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class SiteImageMap : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<SiteImage>
    {
        public SiteImageMap()
        {
            // Primary Key
            this.HasKey(t => new { t.SiteGUID, t.ImageGUID });

            // Table & Column Mappings
            this.ToTable("tb_SiteImage");
            this.Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            // Only the Image relationship is configured here, so each ImageGUID must reference an
            // existing image, while SiteGUID has no relationship in this map.
            this.Property(t => t.ImageGUID).HasColumnName("ImageGUID");

            // Relationships
            this.HasRequired(t => t.Image)
                .WithMany(t => t.SiteImage)
                .HasForeignKey(d => d.ImageGUID);

        }
    }
}
