/*
 * Maps the EquipmentImage link rows in tb_EquipmentImage, with the pair EquipmentGUID and
 * ImageGUID as the key.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EquipmentImageMap : EntityTypeConfiguration<EquipmentImage>
    {
        public EquipmentImageMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EquipmentGUID, t.ImageGUID });

            // Properties
            // Table & Column Mappings
            this.ToTable("tb_EquipmentImage");
            this.Property(t => t.EquipmentGUID).HasColumnName("EquipmentGUID");
            // Only the Image relationship is configured here; EquipmentGUID gets no navigation in
            // this map.
            this.Property(t => t.ImageGUID).HasColumnName("ImageGUID");

            // Relationships
            this.HasRequired(t => t.Image)
                .WithMany(t => t.EquipmentImage)
                .HasForeignKey(d => d.ImageGUID);
        }
    }
}
