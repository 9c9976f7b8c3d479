/*
 * Maps UDFVendorData to tb_UDFVendorData, keyed by the UDF and vendor pair, so each vendor holds
 * at most one row per UDF. Each row links to its vendor and its UDF, and optionally to a UDFValues
 * entry.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class UDFVendorDataMap : EntityTypeConfiguration<UDFVendorData>
    {
        public UDFVendorDataMap()
        {
            // Primary Key
            this.HasKey(t => new { t.UDFGUID, t.VendorGUID });

            // Table & Column Mappings
            this.ToTable("tb_UDFVendorData");
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.VendorGUID).HasColumnName("VendorGUID");
            this.Property(t => t.UDFValuesGUID).HasColumnName("UDFValuesGUID");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");

            // Relationships
            this.HasRequired(t => t.UDF)
                .WithMany(t => t.UDFVendorData)
                .HasForeignKey(d => d.UDFGUID);
            // The composite key reuses UDFGUID from the required UDF link, so a referenced value
            // must belong to that same UDF; EF matches these properties to the UDFValues key by
            // order.
            this.HasOptional(t => t.UDFValues)
                .WithMany(t => t.UDFVendorData)
                .HasForeignKey(d => new { d.UDFGUID, d.UDFValuesGUID });
            this.HasRequired(t => t.Vendor)
                .WithMany(t => t.UDFVendorData)
                .HasForeignKey(d => d.VendorGUID);

        }
    }
}
