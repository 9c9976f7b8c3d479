/*
 * Maps ViewLatestSessionByClockSerialNumber onto vw_LatestSessionByClockSerialNumber. The key
 * spans twelve of the thirteen mapped columns, all but CollectorVoltage, so a row is identified by
 * nearly its whole content. The four text identifiers are also required and length-capped.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;


namespace garsaTra.EntityFramework.Mapping
{
    public class ViewLatestSessionByClockSerialNumberMap : EntityTypeConfiguration<ViewLatestSessionByClockSerialNumber>
    {
        /// <summary>
        /// Two rows that agree on all twelve key columns collapse into one tracked entity even if
        /// their CollectorVoltage differs, and changing any key member yields a different identity.
        /// </summary>
        public ViewLatestSessionByClockSerialNumberMap()
        {
            // Primary Key
            this.HasKey(t => new { t.CreatedDate, t.SessionGUID, t.SessionDate, t.CollectorID, t.CollectorType, t.CollectorDate, t.PCID, t.PCDate, t.ClockSerialNumber, t.ClockDateTime, t.ClockVoltage, t.ClockTypeID });

            // Properties
            this.Property(t => t.SessionGUID)
                .IsRequired()
                .HasMaxLength(38);

            // CollectorID, PCID and ClockSerialNumber share the same required 50-character rule,
            // whereas SessionGUID is capped at 38.
            this.Property(t => t.CollectorID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.PCID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.ClockSerialNumber)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("vw_LatestSessionByClockSerialNumber");
            // Every column name matches its property name exactly, so these calls pin the names
            // rather than change them.
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.SessionGUID).HasColumnName("SessionGUID");
            this.Property(t => t.SessionDate).HasColumnName("SessionDate");
            this.Property(t => t.CollectorID).HasColumnName("CollectorID");
            this.Property(t => t.CollectorType).HasColumnName("CollectorType");
            this.Property(t => t.CollectorDate).HasColumnName("CollectorDate");
            this.Property(t => t.CollectorVoltage).HasColumnName("CollectorVoltage");
            this.Property(t => t.PCID).HasColumnName("PCID");
            this.Property(t => t.PCDate).HasColumnName("PCDate");
            this.Property(t => t.ClockSerialNumber).HasColumnName("ClockSerialNumber");
            this.Property(t => t.ClockDateTime).HasColumnName("ClockDateTime");
            this.Property(t => t.ClockVoltage).HasColumnName("ClockVoltage");
            this.Property(t => t.ClockTypeID).HasColumnName("ClockTypeID");
        }
    }
}
