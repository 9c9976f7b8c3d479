/*
 * Maps UDFEmployeeData to tb_UDFEmployeeData for Entity Framework 6, keyed on UDFGUID plus
 * EmployeeGUID so each employee holds at most one row per UDF. Columns keep the property names,
 * and each row must point to an employee and a UDF, while its UDFValues link is optional.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class UDFEmployeeDataMap : EntityTypeConfiguration<UDFEmployeeData>
    {
        public UDFEmployeeDataMap()
        {
            // Primary Key
            this.HasKey(t => new { t.UDFGUID, t.EmployeeGUID });

            // Table & Column Mappings
            this.ToTable("tb_UDFEmployeeData");
            // Column names are spelled out, so renaming a property in code leaves the database
            // column name unchanged.
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.UDFValuesGUID).HasColumnName("UDFValuesGUID");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");

            // Relationships
            this.HasRequired(t => t.Employee)
                .WithMany(t => t.UDFEmployeeData)
                .HasForeignKey(d => d.EmployeeGUID);
            this.HasRequired(t => t.UDF)
                .WithMany(t => t.UDFEmployeeData)
                .HasForeignKey(d => d.UDFGUID);
            this.HasOptional(t => t.UDFValues)
                .WithMany(t => t.UDFEmployeeData)
                .HasForeignKey(d => new { d.UDFGUID, d.UDFValuesGUID });

        }
    }
}
