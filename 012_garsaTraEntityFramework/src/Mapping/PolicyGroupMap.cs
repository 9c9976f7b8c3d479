/*
 * Maps PolicyGroup to tb_PolicyGroup under the single key PolicyGroupID. Every group is tied to
 * exactly one PolicyGroupType through PolicyGroupTypeID, and PolicyGroupType.PolicyGroup is the
 * other side of that link. Description is required and holds at most 50 characters; Notes is
 * required with no limit.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PolicyGroupMap : EntityTypeConfiguration<PolicyGroup>
    {
        public PolicyGroupMap()
        {
            // Primary Key
            this.HasKey(t => t.PolicyGroupID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Notes)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("tb_PolicyGroup");
            this.Property(t => t.PolicyGroupID).HasColumnName("PolicyGroupID");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.Notes).HasColumnName("Notes");
            this.Property(t => t.PolicyGroupTypeID).HasColumnName("PolicyGroupTypeID");

            // Relationships
            this.HasRequired(t => t.PolicyGroupType)
                .WithMany(t => t.PolicyGroup)
                .HasForeignKey(d => d.PolicyGroupTypeID);
        }
    }
}
