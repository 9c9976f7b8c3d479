/*
 * Maps UDFValues to tb_UDFValues, the values listed under one UDF. The key (UDFGUID,
 * UDFValuesGUID) identifies a value within its UDF, and UDFGUID is also the required foreign key
 * behind UDF.UDFValues. Data (at most 100 characters) and DisplayName (at most 500) are required.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class UDFValuesMap : EntityTypeConfiguration<UDFValues>
    {
        public UDFValuesMap()
        {
            // Primary Key
            this.HasKey(t => new { t.UDFGUID, t.UDFValuesGUID });

            // Properties
            this.Property(t => t.Data)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.DisplayName)
                .IsRequired()
                .HasMaxLength(500);

            // Table & Column Mappings
            this.ToTable("tb_UDFValues");
            // Column names can be set in any order. UDFValuesGUID comes last here although it is
            // the second key part, and ValidationData and Visible get only their names.
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.DisplayName).HasColumnName("DisplayName");
            this.Property(t => t.ValidationData).HasColumnName("ValidationData");
            this.Property(t => t.Visible).HasColumnName("Visible");
            this.Property(t => t.UDFValuesGUID).HasColumnName("UDFValuesGUID");

            // Relationships
            this.HasRequired(t => t.UDF)
                .WithMany(t => t.UDFValues)
                .HasForeignKey(d => d.UDFGUID);
        }
    }
}
