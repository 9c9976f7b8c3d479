/*
 * Maps the Expense entity to tb_Expense, with ExpenseGUID as its key, explicit column names and
 * length caps on the two device-name fields. Each expense must point to an Employee and an
 * ExpenseType and may point to a Site. These links also define the Expense collections on those
 * three entities.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ExpenseMap : EntityTypeConfiguration<Expense>
    {
        public ExpenseMap()
        {
            // Primary Key
            this.HasKey(t => t.ExpenseGUID);

            // Properties
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            // The created and modified device names share the 255-character cap. Neither is marked
            // required, so both may be null.
            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            // Table & Column Mappings
            this.ToTable("tb_Expense");
            // No rule is set here for Note or Amount, so their length and nullability come from
            // the entity property types and EF conventions.
            this.Property(t => t.ExpenseGUID).HasColumnName("ExpenseGUID");
            this.Property(t => t.Date).HasColumnName("Date");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.ExpenseTypeGUID).HasColumnName("ExpenseTypeGUID");
            this.Property(t => t.Note).HasColumnName("Note");
            this.Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            this.Property(t => t.Amount).HasColumnName("Amount");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");

            // Relationships
            this.HasRequired(t => t.Employee)
                .WithMany(t => t.Expense)
                .HasForeignKey(d => d.EmployeeGUID);
            this.HasRequired(t => t.ExpenseType)
                .WithMany(t => t.Expense)
                .HasForeignKey(d => d.ExpenseTypeGUID);
            // Site uses HasOptional, so SiteGUID can be null for an expense not tied to a site.
            // EmployeeGUID and ExpenseTypeGUID, under HasRequired, must reference existing rows.
            this.HasOptional(t => t.Site)
                .WithMany(t => t.Expense)
                .HasForeignKey(d => d.SiteGUID);
        }
    }
}
