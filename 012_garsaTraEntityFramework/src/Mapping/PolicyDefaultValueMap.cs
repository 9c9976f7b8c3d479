/*
 * Maps PolicyDefaultValue to tb_PolicyDefaultValue as named values under a policy. The key
 * (PolicyID, Name) allows each name once per policy. PolicyID is also the required foreign key
 * behind Policy.PolicyDefaultValue, so every value row needs an existing Policy.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PolicyDefaultValueMap : EntityTypeConfiguration<PolicyDefaultValue>
    {
        public PolicyDefaultValueMap()
        {
            // Primary Key
            this.HasKey(t => new { t.PolicyID, t.Name });

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Value)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("tb_PolicyDefaultValue");
            this.Property(t => t.PolicyID).HasColumnName("PolicyID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Value).HasColumnName("Value");

            // Relationships
            this.HasRequired(t => t.Policy)
                .WithMany(t => t.PolicyDefaultValue)
                .HasForeignKey(d => d.PolicyID);
        }
    }
}
