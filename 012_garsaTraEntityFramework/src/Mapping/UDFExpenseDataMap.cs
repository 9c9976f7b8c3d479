/*
 * Maps UDFExpenseData to tb_UDFExpenseData for Entity Framework 6, keyed on UDFGUID and
 * ExpenseGUID so an expense has at most one row per UDF. It follows the same pattern as the other
 * UDF data maps here: explicit column names, required Expense and UDF links, and an optional
 * UDFValues link.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class UDFExpenseDataMap : EntityTypeConfiguration<UDFExpenseData>
    {
        public UDFExpenseDataMap()
        {
            // Primary Key
            this.HasKey(t => new { t.UDFGUID, t.ExpenseGUID });

            // Table & Column Mappings
            this.ToTable("tb_UDFExpenseData");
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.ExpenseGUID).HasColumnName("ExpenseGUID");
            this.Property(t => t.UDFValuesGUID).HasColumnName("UDFValuesGUID");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");

            // Relationships
            this.HasRequired(t => t.Expense)
                .WithMany(t => t.UDFExpenseData)
                .HasForeignKey(d => d.ExpenseGUID);
            this.HasRequired(t => t.UDF)
                .WithMany(t => t.UDFExpenseData)
                .HasForeignKey(d => d.UDFGUID);
            // The order UDFGUID then UDFValuesGUID is matched position by position to the
            // UDFValues key, so swapping them would pair the wrong columns.
            this.HasOptional(t => t.UDFValues)
                .WithMany(t => t.UDFExpenseData)
                .HasForeignKey(d => new { d.UDFGUID, d.UDFValuesGUID });

        }
    }
}
