/*
 * Maps DeviceHolderActivity onto tb_DeviceHolderActivity, keyed by its own GUID and tied to a
 * required Activity. Device and holder are each stored as a GUID plus a one-character type code,
 * and no relationship is configured for either here.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class DeviceHolderActivityMap : EntityTypeConfiguration<DeviceHolderActivity>
    {
        public DeviceHolderActivityMap()
        {
            // Primary Key
            this.HasKey(t => t.DeviceHolderActivityGUID);

            // Properties
            this.Property(t => t.DeviceType)
                .IsRequired()
                .HasMaxLength(1);

            this.Property(t => t.HolderType)
                .IsRequired()
                .HasMaxLength(1);

            this.Property(t => t.ReturnCode)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_DeviceHolderActivity");
            this.Property(t => t.DeviceHolderActivityGUID).HasColumnName("DeviceHolderActivityGUID");
            // DeviceGUID and HolderGUID are only given column names, and no foreign key is
            // declared for them, so Entity Framework does not link them to any entity.
            this.Property(t => t.DeviceGUID).HasColumnName("DeviceGUID");
            this.Property(t => t.DeviceType).HasColumnName("DeviceType");
            this.Property(t => t.HolderGUID).HasColumnName("HolderGUID");
            this.Property(t => t.HolderType).HasColumnName("HolderType");
            this.Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            this.Property(t => t.IssuedDate).HasColumnName("IssuedDate");
            this.Property(t => t.ReturnedDate).HasColumnName("ReturnedDate");
            this.Property(t => t.ReturnCode).HasColumnName("ReturnCode");
            // Status and the date columns get only names, so their types and nullability follow
            // the entity's properties by convention.
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");

            // Relationships
            this.HasRequired(t => t.Activity)
                .WithMany(t => t.DeviceHolderActivity)
                .HasForeignKey(d => d.ActivityGUID);

        }
    }
}
