/*
 * Maps PolicyGroupPolicy, the link between one Policy and one PolicyGroup with an Enabled flag, to
 * tb_PolicyGroupPolicy. Both parent links are required. The key is PolicyGroupPolicyID rather than
 * the pair, so the model itself does not make a (policy, group) pair unique.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PolicyGroupPolicyMap : EntityTypeConfiguration<PolicyGroupPolicy>
    {
        public PolicyGroupPolicyMap()
        {
            // Primary Key
            this.HasKey(t => t.PolicyGroupPolicyID);

            // Properties
            // Table & Column Mappings
            this.ToTable("tb_PolicyGroupPolicy");
            this.Property(t => t.PolicyGroupPolicyID).HasColumnName("PolicyGroupPolicyID");
            this.Property(t => t.PolicyID).HasColumnName("PolicyID");
            this.Property(t => t.PolicyGroupID).HasColumnName("PolicyGroupID");
            this.Property(t => t.Enabled).HasColumnName("Enabled");

            // Relationships
            this.HasRequired(t => t.Policy)
                .WithMany(t => t.PolicyGroupPolicy)
                .HasForeignKey(d => d.PolicyID);
            // PolicyGroupValue rows hang off PolicyGroupPolicyID, so named values are kept per
            // policy within a group rather than per policy alone.
            this.HasRequired(t => t.PolicyGroup)
                .WithMany(t => t.PolicyGroupPolicies)
                .HasForeignKey(d => d.PolicyGroupID);
        }
    }
}
