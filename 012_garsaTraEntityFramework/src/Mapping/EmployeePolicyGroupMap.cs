/*
 * Maps the employee-to-policy-group link table. Each row is keyed by the employee and policy group
 * pair, so a pairing can be stored only once. Each end reaches its links through a navigation
 * collection.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EmployeePolicyGroupMap : EntityTypeConfiguration<EmployeePolicyGroup>
    {
        public EmployeePolicyGroupMap()
        {
            // Primary Key
            this.HasKey(t => new {t.EmployeeID, t.PolicyGroupID});

            // Table & Column Mappings
            this.ToTable("tb_EmployeePolicyGroup");
            this.Property(t => t.EmployeeID).HasColumnName("EmployeeID");
            this.Property(t => t.PolicyGroupID).HasColumnName("PolicyGroupID");

            // Relationships
            this.HasRequired(t => t.Employees)
                .WithMany(t => t.EmployeePolicyGroup)
                .HasForeignKey(d => d.EmployeeID);
            // Both relationships are required, so a link row cannot exist without its employee and
            // its policy group.
            this.HasRequired(t => t.PolicyGroup)
                .WithMany(t => t.EmployeePolicyGroups)
                .HasForeignKey(d => d.PolicyGroupID);
        }
    }
}
