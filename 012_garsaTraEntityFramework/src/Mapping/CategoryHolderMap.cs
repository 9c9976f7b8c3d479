/*
 * Maps CategoryHolder onto tb_CategoryHolder with a key of CategoryGUID, HolderGUID and
 * AssignedDate, so the same pair may recur with different assigned dates, and ties each row to one
 * required Category.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class CategoryHolderMap : EntityTypeConfiguration<CategoryHolder>
    {
        public CategoryHolderMap()
        {
            // Primary Key
            this.HasKey(t => new { t.CategoryGUID, t.HolderGUID, t.AssignedDate });

            // Table & Column Mappings
            this.ToTable("tb_CategoryHolder");
            this.Property(t => t.CategoryGUID).HasColumnName("CategoryGUID");
            this.Property(t => t.HolderGUID).HasColumnName("HolderGUID");
            this.Property(t => t.AssignedDate).HasColumnName("AssignedDate");
            // UnassignedDate is outside the key, so setting it updates the existing row rather
            // than creating a new one.
            this.Property(t => t.UnassignedDate).HasColumnName("UnassignedDate");

            // Relationships
            this.HasRequired(t => t.Category)
                .WithMany(t => t.CategoryHolder)
                .HasForeignKey(d => d.CategoryGUID);
        }
    }
}
