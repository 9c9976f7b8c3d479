/*
 * Maps ConduitKeytabAssignment onto tb_ConduitKeytabAssignment with a four-part key of ConduitID,
 * SerialNumber, Activity and IssuedDate, so the same conduit, serial number and activity can be
 * recorded again for each new IssuedDate.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class ConduitKeytabAssignmentMap : EntityTypeConfiguration<ConduitKeytabAssignment>
    {
        public ConduitKeytabAssignmentMap()
        {
            // Primary Key
            this.HasKey(t => new { t.ConduitID, t.SerialNumber, t.Activity, t.IssuedDate });

            // Properties
            this.Property(t => t.ConduitID)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.SerialNumber)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Activity)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.SessionGroupID)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_ConduitKeytabAssignment");
            // No relationship is declared, so ConduitID is not linked in the model to
            // ConduitEmployee even though both use the same 100-character limit.
            this.Property(t => t.ConduitID).HasColumnName("ConduitID");
            this.Property(t => t.SerialNumber).HasColumnName("SerialNumber");
            this.Property(t => t.Activity).HasColumnName("Activity");
            this.Property(t => t.IssuedDate).HasColumnName("IssuedDate");
            this.Property(t => t.SessionGroupID).HasColumnName("SessionGroupID");
        }
    }
}
