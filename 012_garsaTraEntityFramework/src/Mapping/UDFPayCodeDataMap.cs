/*
 * Maps UDFPayCodeData to tb_UDFPayCodeData, keyed by the UDF and pay code pair, so each pay code
 * holds at most one row per UDF. Each row links to its pay code and its UDF, and optionally to a
 * UDFValues entry.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    internal class UDFPayCodeDataMap : EntityTypeConfiguration<UDFPayCodeData>
    {
        public UDFPayCodeDataMap()
        {
            // Primary Key
            this.HasKey(t => new { t.UDFGUID, t.PayCodeGUID });

            // Table & Column Mappings
            this.ToTable("tb_UDFPayCodeData");
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.PayCodeGUID).HasColumnName("PayCodeGUID");
            this.Property(t => t.UDFValuesGUID).HasColumnName("UDFValuesGUID");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");

            // Relationships
            this.HasRequired(t => t.PayCode)
                .WithMany(t => t.UDFPayCodeData)
                .HasForeignKey(d => d.PayCodeGUID);
            this.HasRequired(t => t.UDF)
                .WithMany(t => t.UDFPayCodeData)
                .HasForeignKey(d => d.UDFGUID);
            // UDFGUID serves both the required UDF link and this composite key, so a chosen value
            // must belong to the same UDF; EF pairs these properties with the UDFValues key by
            // their order.
            this.HasOptional(t => t.UDFValues)
                .WithMany(t => t.UDFPayCodeData)
                .HasForeignKey(d => new { d.UDFGUID, d.UDFValuesGUID });

        }
    }
}
