/*
 * Maps Category onto tb_Category with a required Description of at most 50 characters, and sets up
 * two relationships: a many-to-many with Employee held in a separate join table, and a required
 * link to CategoryType through CategoryTypeID.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class CategoryMap : EntityTypeConfiguration<Category>
    {
        public CategoryMap()
        {
            // Primary Key
            this.HasKey(t => t.CategoryGUID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_Category");
            this.Property(t => t.CategoryGUID).HasColumnName("CategoryGUID");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.CategoryTypeID).HasColumnName("CategoryTypeID");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");

            // Relationships
            this.HasMany(t => t.Employee)
                .WithMany(t => t.Category)
                .Map(m =>
                    {
                        m.ToTable("tb_CategoryParentChild");
                        // The left key refers to this side (Category) and the right key to
                        // Employee; swapping them would point each join column at the wrong table.
                        m.MapLeftKey("CategoryGUID");
                        m.MapRightKey("EmployeeGUID");
                    });

            // CategoryTypeID must match an existing CategoryType row.
            this.HasRequired(t => t.CategoryType)
                .WithMany(t => t.Category)
                .HasForeignKey(d => d.CategoryTypeID);
        }
    }
}
