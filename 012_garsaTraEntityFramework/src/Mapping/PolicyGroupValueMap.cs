/*
 * Maps PolicyGroupValue to tb_PolicyGroupValue as the named values of one policy-group link. The
 * key (PolicyGroupPolicyId, Name) allows each name once per link. PolicyGroupPolicyId is also the
 * required foreign key behind PolicyGroupPolicy.PolicyGroupValues.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PolicyGroupValueMap : EntityTypeConfiguration<PolicyGroupValue>
    {
        public PolicyGroupValueMap()
        {
            // Primary Key
            this.HasKey(t => new { t.PolicyGroupPolicyId, t.Name });

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Value)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("tb_PolicyGroupValue");
            this.Property(t => t.PolicyGroupPolicyId).HasColumnName("PolicyGroupPolicyId");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Value).HasColumnName("Value");
            // NamedGroup gets only a column name. The key property here is spelled
            // PolicyGroupPolicyId, differing in case from PolicyGroupPolicyID on
            // PolicyGroupPolicy, and lambdas must use each spelling as it stands.
            this.Property(t => t.NamedGroup).HasColumnName("NamedGroup");

            // Relationships
            this.HasRequired(t => t.PolicyGroupPolicy)
                .WithMany(t => t.PolicyGroupValues)
                .HasForeignKey(d => d.PolicyGroupPolicyId);
        }
    }
}
