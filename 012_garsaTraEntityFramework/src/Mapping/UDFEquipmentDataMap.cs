/*
 * Maps UDFEquipmentData to tb_UDFEquipmentData for Entity Framework 6, with one row per UDF and
 * equipment pair through the composite key. Besides the column mappings it declares required links
 * to Equipment and UDF and an optional link to UDFValues, each seen from the other side as a
 * UDFEquipmentData collection.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class UDFEquipmentDataMap : EntityTypeConfiguration<UDFEquipmentData>
    {
        public UDFEquipmentDataMap()
        {
            // Primary Key
            this.HasKey(t => new { t.UDFGUID, t.EquipmentGUID });

            // Table & Column Mappings
            this.ToTable("tb_UDFEquipmentData");
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.EquipmentGUID).HasColumnName("EquipmentGUID");
            this.Property(t => t.UDFValuesGUID).HasColumnName("UDFValuesGUID");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");

            // Relationships
            this.HasRequired(t => t.Equipment)
                .WithMany(t => t.UDFEquipmentData)
                .HasForeignKey(d => d.EquipmentGUID);
            this.HasRequired(t => t.UDF)
                .WithMany(t => t.UDFEquipmentData)
                .HasForeignKey(d => d.UDFGUID);
            // The composite foreign key reuses UDFGUID, so the referenced UDFValues entry belongs
            // to the same UDF as this row.
            this.HasOptional(t => t.UDFValues)
                .WithMany(t => t.UDFEquipmentData)
                .HasForeignKey(d => new { d.UDFGUID, d.UDFValuesGUID });

        }
    }
}
