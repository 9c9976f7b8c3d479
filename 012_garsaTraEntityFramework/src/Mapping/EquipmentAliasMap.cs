/*
 * Maps the EquipmentAlias link rows in tb_EquipmentAlias, keyed by the pair EquipmentGUID and
 * AliasGUID, so an equipment may hold many aliases but each alias once.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EquipmentAliasMap : EntityTypeConfiguration<EquipmentAlias>
    {
        public EquipmentAliasMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EquipmentGUID, t.AliasGUID });

            // Properties
            // Table & Column Mappings
            this.ToTable("tb_EquipmentAlias");
            this.Property(t => t.EquipmentGUID).HasColumnName("EquipmentGUID");
            // Only Equipment has a navigation here; AliasGUID is a plain key column.
            this.Property(t => t.AliasGUID).HasColumnName("AliasGUID");

            // Relationships
            this.HasRequired(t => t.Equipment)
                .WithMany(t => t.EquipmentAlias)
                .HasForeignKey(d => d.EquipmentGUID);
        }
    }
}
