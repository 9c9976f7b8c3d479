/*
 * Maps ViewEmployeePolicyGroup onto vw_EmployeePolicyGroup. Every column except PolicyDescription
 * belongs to the four-part key, so each row stands for one combination of employee, group, policy
 * and group-policy identifiers.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;


namespace garsaTra.EntityFramework.Mapping
{
    public class ViewEmployeePolicyGroupMap : EntityTypeConfiguration<ViewEmployeePolicyGroup>
    {
        public ViewEmployeePolicyGroupMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EmployeeID, t.PolicyGroupID, t.PolicyID, t.PolicyGroupPolicyID });

            // Properties
            this.Property(t => t.PolicyDescription)
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("vw_EmployeePolicyGroup");
            this.Property(t => t.EmployeeID).HasColumnName("EmployeeID");
            this.Property(t => t.PolicyGroupID).HasColumnName("PolicyGroupID");
            // PolicyDescription is the only non-key column; it is capped at 100 characters and
            // left optional, so a row may carry no description.
            this.Property(t => t.PolicyDescription).HasColumnName("PolicyDescription");
            this.Property(t => t.PolicyID).HasColumnName("PolicyID");
            this.Property(t => t.PolicyGroupPolicyID).HasColumnName("PolicyGroupPolicyID");
        }
    }
}
