/*
 * Maps the EventLog entity onto tb_EventLog: a GUID key, required and length rules on its text
 * fields, explicit column names for every property, and three foreign keys. The relationships
 * declared here also define the EventLog collections on EntityType, EventLevel and EventType, so
 * EventLevelMap and EventTypeMap only describe the lookup rows.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EventLogMap : EntityTypeConfiguration<EventLog>
    {
        public EventLogMap()
        {
            // Primary Key
            this.HasKey(t => t.EventGUID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // OtherData must be non-null but has no length limit in this map, unlike the
            // 50-character Description and Application.
            this.Property(t => t.OtherData)
                .IsRequired();

            this.Property(t => t.Application)
                .IsRequired()
                .HasMaxLength(50);

            // Version is capped at 20 characters, so a 21-character value fails EF validation on
            // save.
            this.Property(t => t.Version)
                .IsRequired()
                .HasMaxLength(20);

            // ModifiedDeviceName only has a length cap, so it may be null.
            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            // Table & Column Mappings
            this.ToTable("tb_EventLog");
            // Every column keeps its property name. The audit columns come in Action, Cleared,
            // Resolution and Modified sets, each with a date, a user GUID, a device type and a
            // device name.
            this.Property(t => t.EventGUID).HasColumnName("EventGUID");
            this.Property(t => t.EventLevelID).HasColumnName("EventLevelID");
            this.Property(t => t.EventTypeID).HasColumnName("EventTypeID");
            this.Property(t => t.EventCreatedDate).HasColumnName("EventCreatedDate");
            this.Property(t => t.EntityTypeID).HasColumnName("EntityTypeID");
            this.Property(t => t.EntityGUID).HasColumnName("EntityGUID");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.ActionDate).HasColumnName("ActionDate");
            this.Property(t => t.ActionByGUID).HasColumnName("ActionByGUID");
            this.Property(t => t.ActionDeviceTypeID).HasColumnName("ActionDeviceTypeID");
            this.Property(t => t.ActionDeviceName).HasColumnName("ActionDeviceName");
            this.Property(t => t.OtherData).HasColumnName("OtherData");
            this.Property(t => t.Application).HasColumnName("Application");
            this.Property(t => t.Version).HasColumnName("Version");
            this.Property(t => t.PacketGUID).HasColumnName("PacketGUID");
            this.Property(t => t.Title).HasColumnName("Title");
            this.Property(t => t.Cleared).HasColumnName("Cleared");
            this.Property(t => t.ClearedDate).HasColumnName("ClearedDate");
            this.Property(t => t.ClearedByGUID).HasColumnName("ClearedByGUID");
            this.Property(t => t.ClearedDeviceTypeID).HasColumnName("ClearedDeviceTypeID");
            this.Property(t => t.ClearedDeviceName).HasColumnName("ClearedDeviceName");
            this.Property(t => t.ResolutionURI).HasColumnName("ResolutionURI");
            this.Property(t => t.ResolutionDate).HasColumnName("ResolutionDate");
            this.Property(t => t.ResolutionByGUID).HasColumnName("ResolutionByGUID");
            this.Property(t => t.ResolutionDeviceTypeID).HasColumnName("ResolutionDeviceTypeID");
            this.Property(t => t.ResolutionDeviceName).HasColumnName("ResolutionDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");

            // Relationships
            this.HasOptional(t => t.EntityType)
                .WithMany(t => t.EventLog)
                .HasForeignKey(d => d.EntityTypeID);
            // EntityType above uses HasOptional, so EntityTypeID may be null and a log row can
            // exist without one. EventLevel and EventType use HasRequired, so EventLevelID and
            // EventTypeID must match rows in their tables.
            this.HasRequired(t => t.EventLevel)
                .WithMany(t => t.EventLog)
                .HasForeignKey(d => d.EventLevelID);
            // Because tb_EventType IDs are not generated by the database, the type row with its
            // chosen ID must be inserted before any log row uses it.
            this.HasRequired(t => t.EventType)
                .WithMany(t => t.EventLog)
                .HasForeignKey(d => d.EventTypeID);
        }
    }
}
