/*
 * Maps ExpenseType to tb_ExpenseType: a GUID key, required Description and Data, Status, and the
 * created and modified audit columns. No relationship is set here; the Expense collection on
 * ExpenseType is defined by ExpenseMap.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ExpenseTypeMap : EntityTypeConfiguration<ExpenseType>
    {
        public ExpenseTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.ExpenseTypeGUID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Data is required and allows twice the length of Description: 100 characters against
            // 50.
            this.Property(t => t.Data)
                .IsRequired()
                .HasMaxLength(100);

            // The device names are capped at 255 characters and stay optional, matching the same
            // audit fields in ExpenseMap and GroupMap.
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            // Table & Column Mappings
            this.ToTable("tb_ExpenseType");
            // Columns keep their property names, so changing a column name means editing the
            // matching string here.
            this.Property(t => t.ExpenseTypeGUID).HasColumnName("ExpenseTypeGUID");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
        }
    }
}
