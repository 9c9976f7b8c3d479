/*
 * Maps the table that stores a user-defined field's data for an expense type. Rows are keyed by
 * the field and expense type pair, so each expense type holds at most one entry per field.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class UDFExpenseTypeDataMap : EntityTypeConfiguration<UDFExpenseTypeData>
    {
        public UDFExpenseTypeDataMap()
        {
            // Primary Key
            this.HasKey(t => new {t.UDFGUID, t.ExpenseTypeGUID});

            // Table & Column Mappings
            this.ToTable("tb_UDFExpenseTypeData");
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.ExpenseTypeGUID).HasColumnName("ExpenseTypeGUID");
            this.Property(t => t.UDFValuesGUID).HasColumnName("UDFValuesGUID");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");

            // Relationships
            this.HasRequired(t => t.ExpenseType)
                .WithMany(t => t.UDFExpenseTypeData)
                .HasForeignKey(d => d.ExpenseTypeGUID);
            this.HasRequired(t => t.UDF)
                .WithMany(t => t.UDFExpenseTypeData)
                .HasForeignKey(d => d.UDFGUID);
            // UDFGUID is shared by the key, the required UDF link and this optional link. This
            // link's composite foreign key must list its properties in the same order as the
            // UDFValues key. HasOptional lets a row exist without a matching value record.
            this.HasOptional(t => t.UDFValues)
                .WithMany(t => t.UDFExpenseTypeData)
                .HasForeignKey(d => new {d.UDFGUID, d.UDFValuesGUID});
        }
    }
}
