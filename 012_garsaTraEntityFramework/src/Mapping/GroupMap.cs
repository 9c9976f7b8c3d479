/*
 * Maps Group to tb_Group: a GroupGuid key, a required Name of up to 50 characters, list position,
 * a parent reference, audit columns and an optional GroupKind. GroupMemberMap stores membership
 * rows that refer to groups by GroupGuid.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class GroupMap : EntityTypeConfiguration<Group>
    {
        public GroupMap()
        {
            // Primary Key
            this.HasKey(t => t.GroupGuid);

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Device names are capped at 255 characters and may be null.
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            // Table & Column Mappings
            this.ToTable("tb_Group");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.GroupGuid).HasColumnName("GroupGuid");
            this.Property(t => t.Name).HasColumnName("Name");
            // Kind holds the GroupKindID of the group's kind. The relationship below names it as
            // the foreign key, so it may be null.
            this.Property(t => t.Kind).HasColumnName("Kind");
            this.Property(t => t.ListPosition).HasColumnName("ListPosition");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
            // ParentGUID is mapped as an ordinary column; no relationship to another Group is
            // declared in this map.
            this.Property(t => t.ParentGUID).HasColumnName("ParentGUID");

            // Relationships
            this.HasOptional(t => t.GroupKind)
                .WithMany(t => t.Group)
                .HasForeignKey(d => d.Kind);
        }
    }
}
