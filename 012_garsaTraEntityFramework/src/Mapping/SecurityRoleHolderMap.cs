/*
 * Maps the link rows in tb_SecurityRoleHolder that assign employees to security roles, one row per
 * role and employee pair.
 */
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class SecurityRoleHolderMap : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<SecurityRoleHolder>
    {
        public SecurityRoleHolderMap()
        {
            // Primary Key
            this.HasKey(t => new { t.SecurityRoleGUID, t.EmployeeGUID });

            // Table & Column Mappings
            this.ToTable("tb_SecurityRoleHolder");
            this.Property(t => t.SecurityRoleGUID).HasColumnName("SecurityRoleGUID");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");

            // Relationships
            this.HasRequired(t => t.Employee)
                .WithMany(t => t.SecurityRoleHolder)
                .HasForeignKey(d => d.EmployeeGUID);
            // Both sides are required, so a row needs an existing employee and an existing role,
            // and the composite key stops the same role being assigned to one employee twice.
            this.HasRequired(t => t.SecurityRole)
                .WithMany(t => t.SecurityRoleHolder)
                .HasForeignKey(d => d.SecurityRoleGUID);

        }
    }
}
