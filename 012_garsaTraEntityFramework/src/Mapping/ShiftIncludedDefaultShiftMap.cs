/*
 * Maps ShiftIncludedDefaultShift to its table with a separate RowId key, so the key does not keep
 * the same ShiftGuid and DefaultShiftGuid pair unique.
 */
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ShiftIncludedDefaultShiftMap : EntityTypeConfiguration<ShiftIncludedDefaultShift>
    {
        public ShiftIncludedDefaultShiftMap()
        {
            // Primary Key
            this.HasKey(t => t.RowId);

            // Table & Column Mappings
            this.ToTable("ShiftIncludedDefaultShift");
            this.Property(t => t.RowId).HasColumnName("RowId");
            // Both GUIDs are plain columns; this map configures no relationship to Shift for
            // either of them.
            this.Property(t => t.ShiftGuid).HasColumnName("ShiftGuid");
            this.Property(t => t.DefaultShiftGuid).HasColumnName("DefaultShiftGuid");
        }
    }
}
