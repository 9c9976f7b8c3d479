/*
 * Configures how rows in tb_SecurityRole map to the SecurityRole entity: a single GUID key, length
 * limits and required flags on the text columns, explicit column names, and a required link to a
 * security option UI group whose SecurityRoles collection lists its roles.
 */
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class SecurityRoleMap : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<SecurityRole>
    {
        public SecurityRoleMap()
        {
            // Primary Key
            this.HasKey(t => t.SecurityRoleGUID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(100);

            // The device-name columns carry only a length limit and no IsRequired, so they may be
            // left null.
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            // Table & Column Mappings
            this.ToTable("tb_SecurityRole");
            this.Property(t => t.SecurityRoleGUID).HasColumnName("SecurityRoleGUID");
            // This column is the foreign key for the required SecurityOptionUIGroup relationship
            // configured below, so every role must reference a group.
            this.Property(t => t.SecurityOptionUIGroupGUID).HasColumnName("SecurityOptionUIGroupGUID");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
            // ParentGUID is mapped as a plain column, and no relationship to a parent role is
            // configured in this map.
            this.Property(t => t.ParentGUID).HasColumnName("ParentGUID");

            // Relationships
            this.HasRequired(t => t.SecurityOptionUIGroup)
                .WithMany(t => t.SecurityRoles)
                .HasForeignKey(d => d.SecurityOptionUIGroupGUID);

        }
    }
}
