/*
 * Maps the DataTypeItemAlias link table for Entity Framework 6, keyed on the pair of
 * DataTypeItemGUID and AliasGUID, so the same pair can be stored only once.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping {
    public class DataTypeItemAliasMap : EntityTypeConfiguration<DataTypeItemAlias> {

        public DataTypeItemAliasMap()
        {
            // Primary Key
            this.HasKey(t => new { t.DataTypeItemGUID, t.AliasGUID });

            // Table & Column Mappings
            this.ToTable("DataTypeItemAlias");
            this.Property(t => t.DataTypeItemGUID).HasColumnName("DataTypeItemGUID");
            this.Property(t => t.AliasGUID).HasColumnName("AliasGUID");
            // Only DataTypeItemGUID is tied to a navigation here, and it must match an existing
            // DataTypeItem.
            this.HasRequired(t => t.DataTypeItem)
                .WithMany(t => t.DataTypeItemAlias)
                .HasForeignKey(d => d.DataTypeItemGUID);

        }
    }
}
