/*
 * Maps session records in tb_Session. Each record ties a collector, a PC and a clock reading, with
 * their dates, versions and voltages, to a required clock type and, optionally, to an emailer
 * session history row. The key spans twelve columns rather than SessionGUID alone, so identity and
 * lookups depend on all of them together.
 */
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;

    public class SessionMap : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<Session>
    {
        public SessionMap()
        {
            // Primary Key
            this.HasKey(t => new { t.SessionGUID, t.SessionDate, t.CollectorID, t.CollectorType, t.CollectorDate, t.PCID, t.PCDate, t.ClockSerialNumber, t.ClockDateTime, t.ClockVoltage, t.ClockTypeID, t.CreatedDate });

            // Properties
            this.Property(t => t.SessionGUID)
                .IsRequired()
                .HasMaxLength(38);

            // SessionGroupID is outside the key and has no IsRequired, so a session may have no
            // group.
            this.Property(t => t.SessionGroupID)
                .HasMaxLength(50);

            // These columns are required, as every key column must be. DbSet.Find on this set
            // needs all twelve key values in the order HasKey lists them, starting with
            // SessionGUID.
            this.Property(t => t.CollectorID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.PCID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.ClockSerialNumber)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.CollectorAppVersion)
                .HasMaxLength(10);

            this.Property(t => t.ClockFirmwareVersion)
                .HasMaxLength(10);

            this.Property(t => t.ClockModelNumber)
                .HasMaxLength(50);

            this.Property(t => t.ClockHardwareVersion)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_Session");
            this.Property(t => t.SessionGUID).HasColumnName("SessionGUID");
            this.Property(t => t.SessionGroupID).HasColumnName("SessionGroupID");
            this.Property(t => t.SessionDate).HasColumnName("SessionDate");
            this.Property(t => t.CollectorID).HasColumnName("CollectorID");
            this.Property(t => t.CollectorType).HasColumnName("CollectorType");
            this.Property(t => t.CollectorDate).HasColumnName("CollectorDate");
            this.Property(t => t.PCID).HasColumnName("PCID");
            this.Property(t => t.PCDate).HasColumnName("PCDate");
            this.Property(t => t.ClockSerialNumber).HasColumnName("ClockSerialNumber");
            this.Property(t => t.ClockDateTime).HasColumnName("ClockDateTime");
            // ClockVoltage and CreatedDate are key columns too, so two sessions that differ only
            // in voltage reading or creation time are distinct rows to EF.
            this.Property(t => t.ClockVoltage).HasColumnName("ClockVoltage");
            // ClockTypeID is part of the key and also the foreign key for the required ClockType
            // relationship below.
            this.Property(t => t.ClockTypeID).HasColumnName("ClockTypeID");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CollectorAppVersion).HasColumnName("CollectorAppVersion");
            this.Property(t => t.ClockFirmwareVersion).HasColumnName("ClockFirmwareVersion");
            this.Property(t => t.EmailerSessionGUID).HasColumnName("EmailerSessionGUID");
            this.Property(t => t.ClockModelNumber).HasColumnName("ClockModelNumber");
            this.Property(t => t.ClockHardwareVersion).HasColumnName("ClockHardwareVersion");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CollectorVoltage).HasColumnName("CollectorVoltage");

            // Relationships
            this.HasRequired(t => t.ClockType)
                .WithMany(t => t.Session)
                .HasForeignKey(d => d.ClockTypeID);
            // EmailerSessionGUID is optional, so a session can exist with no emailer session
            // history. When it is set, it must match an existing history row.
            this.HasOptional(t => t.EmailerSessionHistory)
                .WithMany(t => t.Session)
                .HasForeignKey(d => d.EmailerSessionGUID);

        }
    }
}
