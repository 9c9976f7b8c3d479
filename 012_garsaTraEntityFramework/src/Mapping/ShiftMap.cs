/*
 * Maps the Shift entity to the Shifts table with ShiftGuid as its key. It gives explicit column
 * names for the times, tolerances, lunch duration, pay code and status, and it sets no lengths,
 * required rules or relationships.
 */
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ShiftMap : EntityTypeConfiguration<Shift>
    {
        public ShiftMap()
        {
            // Primary Key
            this.HasKey(t => t.ShiftGuid);

            // Table & Column Mappings
            this.ToTable("Shifts");
            this.Property(t => t.ShiftGuid).HasColumnName("ShiftGuid");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.StartTime).HasColumnName("StartTime");
            this.Property(t => t.EndTime).HasColumnName("EndTime");
            this.Property(t => t.StartTolerance).HasColumnName("StartTolerance");
            this.Property(t => t.EndTolerance).HasColumnName("EndTolerance");
            this.Property(t => t.LunchDuration).HasColumnName("LunchDuration");
            // PayCodeGuid refers to a pay code by value only; this map configures no relationship
            // to PayCode.
            this.Property(t => t.PayCodeGuid).HasColumnName("PayCodeGuid");
            this.Property(t => t.Status).HasColumnName("Status");
        }
    }
}
