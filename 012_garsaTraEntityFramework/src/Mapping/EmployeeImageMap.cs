/*
 * Maps EmployeeImage onto tb_EmployeeImage, a link table between Employee and Image whose
 * composite key makes each employee and image pair unique.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EmployeeImageMap : EntityTypeConfiguration<EmployeeImage>
    {
        public EmployeeImageMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EmployeeGUID, t.ImageGUID });

            // Table & Column Mappings
            this.ToTable("tb_EmployeeImage");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.ImageGUID).HasColumnName("ImageGUID");

            // Relationships
            this.HasRequired(t => t.Image)
                .WithMany(t => t.EmployeeImages)
                .HasForeignKey(d => d.ImageGUID);
            // Both relationships are required, so a link row needs an existing image and an
            // existing employee. Each of those entities reaches its links through an
            // EmployeeImages collection.
            this.HasRequired(t => t.Employee)
                .WithMany(t => t.EmployeeImages)
                .HasForeignKey(d => d.EmployeeGUID);

        }
    }
}
