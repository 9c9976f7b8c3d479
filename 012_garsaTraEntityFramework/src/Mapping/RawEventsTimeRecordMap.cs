/*
 * Maps RawEventsTimeRecord to tb_RawEventsTimeRecord, a link table whose key combines
 * RawEventsGUID, TimeRecordGUID and ActivityGUID. Required many-to-one relationships tie each row
 * to a raw event, a time record, an activity and an import session. Each of those entities exposes
 * these rows through its RawEventsTimeRecord collection.
 */
using System.Data.Common;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class RawEventsTimeRecordMap : EntityTypeConfiguration<RawEventsTimeRecord>
    {
        public RawEventsTimeRecordMap()
        {
            // Primary Key
            HasKey(t => new { t.RawEventsGUID, t.TimeRecordGUID, t.ActivityGUID });

            // Properties
            Property(t => t.RawEventsGUID)
                .IsRequired()
                .HasMaxLength(38);

            // Table & Column Mappings
            ToTable("tb_RawEventsTimeRecord");
            // RawEventsGUID keeps the 38-character cap that RawEventsMap sets on the key this
            // column references.
            Property(t => t.RawEventsGUID).HasColumnName("RawEventsGUID");
            Property(t => t.TimeRecordGUID).HasColumnName("TimeRecordGUID");
            Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            Property(t => t.ImportSessionGUID).HasColumnName("ImportSessionGUID");

            // Relationships
            HasRequired(t => t.Activity)
                .WithMany(t => t.RawEventsTimeRecord)
                .HasForeignKey(d => d.ActivityGUID);
            // ImportSessionGUID is a foreign key but is not part of the key. A given event, time
            // record and activity combination can therefore be stored only once, whatever its
            // session.
            HasRequired(t => t.ImportSession)
                .WithMany(t => t.RawEventsTimeRecord)
                .HasForeignKey(d => d.ImportSessionGUID);
            HasRequired(t => t.RawEvents)
                .WithMany(t => t.RawEventsTimeRecord)
                .HasForeignKey(d => d.RawEventsGUID);
            HasRequired(t => t.TimeRecord)
                .WithMany(t => t.RawEventsTimeRecord)
                .HasForeignKey(d => d.TimeRecordGUID);

        }
    }
}
