/*
 * Maps the RawEventsDup entity to table tb_RawEventsDup for Entity Framework. The constructor sets
 * a one-column key, then length and required rules on the string properties, then an explicit
 * column name for each property. The columns match tb_RawEvents except that the event type,
 * processing flag, sequence, extra data and equipment are absent, and no relationships are
 * declared.
 */
using System.Data.Common;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class RawEventsDupMap : EntityTypeConfiguration<RawEventsDup>
    {
        public RawEventsDupMap()
        {
            // Primary Key
            HasKey(t => t.RawEventsGUID);

            // Properties
            Property(t => t.RawEventsGUID)
                .IsRequired()
                .HasMaxLength(38);

            // SessionGUID and the key use the same required 38-character cap as in RawEventsMap.
            Property(t => t.SessionGUID)
                .IsRequired()
                .HasMaxLength(38);

            Property(t => t.ClockSerialNumber)
                .HasMaxLength(100);

            Property(t => t.KeytabSerialNumber)
                .IsRequired()
                .HasMaxLength(100);

            Property(t => t.ActivityGUID)
                .HasMaxLength(100);

            // Table & Column Mappings
            ToTable("tb_RawEventsDup");
            // Calling Property on an already configured property adds to that property's
            // configuration, so the length and required rules above still apply here.
            Property(t => t.RawEventsGUID).HasColumnName("RawEventsGUID");
            Property(t => t.SessionGUID).HasColumnName("SessionGUID");
            Property(t => t.ClockSerialNumber).HasColumnName("ClockSerialNumber");
            Property(t => t.KeytabSerialNumber).HasColumnName("KeytabSerialNumber");
            Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            Property(t => t.TouchDate).HasColumnName("TouchDate");
            Property(t => t.OriginalTouchDate).HasColumnName("OriginalTouchDate");
            Property(t => t.Error).HasColumnName("Error");
            Property(t => t.ImportStatus).HasColumnName("ImportStatus");
            Property(t => t.CreatedDate).HasColumnName("CreatedDate");
        }
    }
}
