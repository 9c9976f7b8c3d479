/*
 * Maps CategoryType onto tb_CategoryType with CategoryTypeID as key and a required Description of
 * up to 50 characters; Category rows refer back here through CategoryTypeID.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class CategoryTypeMap : EntityTypeConfiguration<CategoryType>
    {
        public CategoryTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.CategoryTypeID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_CategoryType");
            this.Property(t => t.CategoryTypeID).HasColumnName("CategoryTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
            // ShortcutKey, Ctrl and Shift get only column names, so their size and nullability
            // follow from the property types.
            this.Property(t => t.ShortcutKey).HasColumnName("ShortcutKey");
            this.Property(t => t.Ctrl).HasColumnName("Ctrl");
            this.Property(t => t.Shift).HasColumnName("Shift");
        }
    }
}
