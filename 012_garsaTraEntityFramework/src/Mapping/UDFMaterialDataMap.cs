/*
 * Maps UDFMaterialData to table tb_UDFMaterialData. Each row pairs one UDF with one material and
 * carries Data plus an optional link to a UDFValues entry.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping {
    public class UDFMaterialDataMap:EntityTypeConfiguration<UDFMaterialData>{

        /// <summary>
        /// The composite key allows one row per UDF and material pair, so saving a second row for
        /// the same pair violates the primary key.
        /// </summary>
        public UDFMaterialDataMap() {
            // Primary Key
            this.HasKey(t => new { t.UDFGUID, t.MaterialGUID });
    
            // Table & Column Mappings
            this.ToTable("tb_UDFMaterialData");
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.MaterialGUID).HasColumnName("MaterialGUID");
            this.Property(t => t.UDFValuesGUID).HasColumnName("UDFValuesGUID");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");
    
            // Relationships
            this.HasRequired(t => t.Material)
                .WithMany(t => t.UDFMaterialData)
                .HasForeignKey(d => d.MaterialGUID);
            this.HasRequired(t => t.UDF)
                .WithMany(t => t.UDFMaterialData)
                .HasForeignKey(d => d.UDFGUID);
            // This foreign key reuses UDFGUID, so the referenced UDFValues entry must belong to
            // the row's own UDF; EF matches the two parts to the UDFValues key in this order.
            this.HasOptional(t => t.UDFValues)
                .WithMany(t => t.UDFMaterialData)
                .HasForeignKey(d => new { d.UDFGUID, d.UDFValuesGUID });
    
        }
    }
}
