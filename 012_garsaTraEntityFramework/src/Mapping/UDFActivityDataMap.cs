/*
 * Tells Entity Framework 6 how UDFActivityData maps to tb_UDFActivityData, where the composite key
 * of UDFGUID and ActivityGUID allows one row per UDF and activity. The constructor pins each
 * column name and links each row to a required activity, a required UDF and an optional UDFValues
 * entry.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class UDFActivityDataMap : EntityTypeConfiguration<UDFActivityData>
    {
        public UDFActivityDataMap()
        {
            // Primary Key
            this.HasKey(t => new { t.UDFGUID, t.ActivityGUID });

            // Table & Column Mappings
            this.ToTable("tb_UDFActivityData");
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            this.Property(t => t.UDFValuesGUID).HasColumnName("UDFValuesGUID");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");

            // Relationships
            this.HasRequired(t => t.Activity)
                .WithMany(t => t.UDFActivityData)
                .HasForeignKey(d => d.ActivityGUID);
            this.HasRequired(t => t.UDF)
                .WithMany(t => t.UDFActivityData)
                .HasForeignKey(d => d.UDFGUID);
            // UDFGUID feeds both this link and the UDF link, so a chosen UDFValues entry must
            // share the row's UDF, and the pair is matched by position to the UDFValues key.
            this.HasOptional(t => t.UDFValues)
                .WithMany(t => t.UDFActivityData)
                .HasForeignKey(d => new { d.UDFGUID, d.UDFValuesGUID });

        }
    }
}
