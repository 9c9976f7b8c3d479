/*
 * Maps RawEvents to tb_RawEvents with a key on RawEventsGUID, length and required rules on the
 * GUID and serial-number strings, an explicit column for each property, and a required many-to-one
 * link to RawEventsType. Properties that have no IsRequired call, such as ClockSerialNumber and
 * ActivityGUID, stay nullable when their types allow it.
 */
using System.Data.Common;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class RawEventsMap : EntityTypeConfiguration<RawEvents>
    {
        public RawEventsMap()
        {
            // Primary Key
            HasKey(t => t.RawEventsGUID);

            // Properties
            Property(t => t.RawEventsGUID)
                .IsRequired()
                .HasMaxLength(38);

            Property(t => t.SessionGUID)
                .IsRequired()
                .HasMaxLength(38);

            // ClockSerialNumber has only a length cap, while KeytabSerialNumber below must be
            // present. Both allow 100 characters.
            Property(t => t.ClockSerialNumber)
                .HasMaxLength(100);

            Property(t => t.KeytabSerialNumber)
                .IsRequired()
                .HasMaxLength(100);

            Property(t => t.ActivityGUID)
                .HasMaxLength(100);

            // Table & Column Mappings
            ToTable("tb_RawEvents");
            Property(t => t.RawEventsGUID).HasColumnName("RawEventsGUID");
            // RawEventsTypeID is the foreign key for the required relationship below. Each raw
            // event must reference an existing RawEventsType row, and that type's RawEvents
            // collection lists its events.
            Property(t => t.RawEventsTypeID).HasColumnName("RawEventsTypeID");
            Property(t => t.SessionGUID).HasColumnName("SessionGUID");
            Property(t => t.ClockSerialNumber).HasColumnName("ClockSerialNumber");
            Property(t => t.KeytabSerialNumber).HasColumnName("KeytabSerialNumber");
            Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            Property(t => t.TouchDate).HasColumnName("TouchDate");
            Property(t => t.OriginalTouchDate).HasColumnName("OriginalTouchDate");
            // From DoNotProcess onward, the columns have no length or required rules here, so
            // their limits come from their property types and EF conventions.
            Property(t => t.DoNotProcess).HasColumnName("DoNotProcess");
            Property(t => t.Error).HasColumnName("Error");
            Property(t => t.ImportStatus).HasColumnName("ImportStatus");
            Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            Property(t => t.Sequence).HasColumnName("Sequence");
            Property(t => t.OtherData).HasColumnName("OtherData");
            Property(t => t.Equipment).HasColumnName("Equipment");

            // Relationships
            HasRequired(t => t.RawEventsType)
                .WithMany(t => t.RawEvents)
                .HasForeignKey(d => d.RawEventsTypeID);
        }
    }
}
