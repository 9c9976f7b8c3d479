/*
 * Maps ViewEquipmentAlias onto vw_EquipmentAlias, keying each row by its equipment and alias
 * identifiers together.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;


namespace garsaTra.EntityFramework.Mapping
{
    public class ViewEquipmentAliasMap : EntityTypeConfiguration<ViewEquipmentAlias>
    {
        public ViewEquipmentAliasMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EquipmentGUID, t.AliasGUID });

            // Table & Column Mappings
            this.ToTable("vw_EquipmentAlias");
            // Column names repeat the property names, so renaming a property leaves the column
            // binding intact.
            this.Property(t => t.EquipmentGUID).HasColumnName("EquipmentGUID");
            this.Property(t => t.AliasGUID).HasColumnName("AliasGUID");
        }
    }
}
