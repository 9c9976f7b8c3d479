/*
 * Maps Clock onto tb_Clock, keyed by ClockGUID, and links each clock to a required ClockType
 * through TypeID.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class ClockMap : EntityTypeConfiguration<Clock>
    {
        public ClockMap()
        {
            // Primary Key
            this.HasKey(t => t.ClockGUID);

            // Properties
            this.Property(t => t.DeviceType)
                .IsRequired()
                .HasMaxLength(1);

            this.Property(t => t.SerialNumber)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_Clock");
            this.Property(t => t.ClockGUID).HasColumnName("ClockGUID");
            // HasMaxLength(1) above limits DeviceType to a single character.
            this.Property(t => t.DeviceType).HasColumnName("DeviceType");
            // The foreign key property is TypeID, not ClockTypeID, so the relationship below must
            // name it; by convention Entity Framework would not match TypeID and would add its own
            // key column.
            this.Property(t => t.TypeID).HasColumnName("TypeID");
            this.Property(t => t.SerialNumber).HasColumnName("SerialNumber");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");

            // Relationships
            this.HasRequired(t => t.ClockType)
                .WithMany(t => t.Clock)
                .HasForeignKey(d => d.TypeID);
        }
    }
}
