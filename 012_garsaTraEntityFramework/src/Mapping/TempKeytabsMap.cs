/*
 * Maps temporary keytab rows to tb_TempKeytabs. The key joins TempKeytabID, IssuedDate,
 * SerialNumber, KeytabName and ActivityName, so only the full five-value combination must be
 * unique, and DbSet.Find takes the values in that order. No relationships are configured, so the
 * table stands alone in the model.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class TempKeytabsMap : EntityTypeConfiguration<TempKeytabs>
    {
        public TempKeytabsMap()
        {
            // Primary Key
            this.HasKey(t => new { t.TempKeytabID, t.IssuedDate, t.SerialNumber, t.KeytabName, t.ActivityName });

            // Properties
            this.Property(t => t.SerialNumber)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.KeytabName)
                .IsRequired()
                .HasMaxLength(190);

            // The 100-character cap is checked before saving. For example, a 101-character
            // ActivityName fails validation.
            this.Property(t => t.ActivityName)
                .IsRequired()
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("tb_TempKeytabs");
            this.Property(t => t.TempKeytabID).HasColumnName("TempKeytabID");
            this.Property(t => t.IssuedDate).HasColumnName("IssuedDate");
            this.Property(t => t.SerialNumber).HasColumnName("SerialNumber");
            this.Property(t => t.KeytabName).HasColumnName("KeytabName");
            this.Property(t => t.ActivityName).HasColumnName("ActivityName");
        }
    }
}
