/*
 * Maps StoryBoardVersion onto StoryBoardVersions, keyed by StoryBoardVersionGUID, and ties each
 * version to one required StoryBoard; besides Pages it stores creation and modification date, user
 * GUID, device type and device name.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class StoryBoardVersionMap : EntityTypeConfiguration<StoryBoardVersion>
    {
        public StoryBoardVersionMap()
        {
            // Primary Key
            this.HasKey(t => t.StoryBoardVersionGUID);

            // Properties
            this.Property(t => t.Pages)
                .IsRequired();

            // Both device names allow up to 255 characters and lack IsRequired, so either may be
            // null.
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            // Table & Column Mappings
            this.ToTable("StoryBoardVersions");
            this.Property(t => t.StoryBoardVersionGUID).HasColumnName("StoryBoardVersionGUID");
            // StoryBoardGUID is the foreign key named in the relationship below and must match an
            // existing StoryBoard.
            this.Property(t => t.StoryBoardGUID).HasColumnName("StoryBoardGUID");
            // Pages is required with no maximum length, so it maps to an unbounded column that
            // cannot be null.
            this.Property(t => t.Pages).HasColumnName("Pages");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");

            // Relationships
            this.HasRequired(t => t.StoryBoard)
                .WithMany(t => t.StoryBoardVersions)
                .HasForeignKey(d => d.StoryBoardGUID);
        }
    }
}
