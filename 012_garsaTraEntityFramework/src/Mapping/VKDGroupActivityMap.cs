/*
 * Configures Entity Framework to store VKDGroupActivity rows in tb_VKDGroupActivity, linking each
 * row to one VKDGroup and one Activity, with DisplayOrder as plain data. The key combines both
 * GUIDs with Parent, so the same group and activity pair may appear once for each distinct Parent
 * value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class VKDGroupActivityMap : EntityTypeConfiguration<VKDGroupActivity>
    {
        public VKDGroupActivityMap()
        {
            // Primary Key
            this.HasKey(t => new { t.VKDGroupGUID, t.ActivityGUID, t.Parent });

            // Properties
            this.Property(t => t.Parent)
                .IsRequired()
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("tb_VKDGroupActivity");
            this.Property(t => t.VKDGroupGUID).HasColumnName("VKDGroupGUID");
            this.Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            this.Property(t => t.DisplayOrder).HasColumnName("DisplayOrder");
            this.Property(t => t.Parent).HasColumnName("Parent");

            // Relationships
            this.HasRequired(t => t.Activity)
                .WithMany(t => t.VKDGroupActivity)
                .HasForeignKey(d => d.ActivityGUID);
            // Both links are required and reuse the key columns as foreign keys, so a row cannot
            // exist without its Activity and its VKDGroup.
            this.HasRequired(t => t.VKDGroup)
                .WithMany(t => t.VKDGroupActivity)
                .HasForeignKey(d => d.VKDGroupGUID);

        }
    }
}
