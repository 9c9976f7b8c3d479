/*
 * Maps temporary clock rows to tb_TempClocks, with a five-part key and a required link to
 * ClockType. Only the whole combination must be unique, so one TempClockID may repeat with a
 * different date, serial number, name or clock type.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class TempClocksMap : EntityTypeConfiguration<TempClocks>
    {
        /// <summary>
        /// The key order below matters: DbSet.Find expects values as TempClockID, IssuedDate,
        /// SerialNumber, ClockName, ClockTypeID.
        /// </summary>
        public TempClocksMap()
        {
            // Primary Key
            this.HasKey(t => new { t.TempClockID, t.IssuedDate, t.SerialNumber, t.ClockName, t.ClockTypeID });

            // Properties
            this.Property(t => t.SerialNumber)
                .IsRequired()
                .HasMaxLength(150);

            this.Property(t => t.ClockName)
                .IsRequired()
                .HasMaxLength(150);

            // SessionGroupID is outside the key and not marked required, so it can be null. Only
            // its length is limited, to 50.
            this.Property(t => t.SessionGroupID)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_TempClocks");
            this.Property(t => t.TempClockID).HasColumnName("TempClockID");
            this.Property(t => t.IssuedDate).HasColumnName("IssuedDate");
            this.Property(t => t.SerialNumber).HasColumnName("SerialNumber");
            this.Property(t => t.ClockName).HasColumnName("ClockName");
            this.Property(t => t.ClockTypeID).HasColumnName("ClockTypeID");
            this.Property(t => t.SessionGroupID).HasColumnName("SessionGroupID");

            // Relationships
            this.HasRequired(t => t.ClockType)
                .WithMany(t => t.TempClocks)
                .HasForeignKey(d => d.ClockTypeID);
        }
    }
}
