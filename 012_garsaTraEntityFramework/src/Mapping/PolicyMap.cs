/*
 * Maps Policy to tb_Policy with two parent links: a required PolicyType through PolicyTypeID and
 * an optional PolicyUIGroup through UIGroupID. Description is required and holds at most 50
 * characters; Sequence gets only a column name.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PolicyMap : EntityTypeConfiguration<Policy>
    {
        public PolicyMap()
        {
            // Primary Key
            this.HasKey(t => t.PolicyID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_Policy");
            this.Property(t => t.PolicyID).HasColumnName("PolicyID");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.Sequence).HasColumnName("Sequence");
            this.Property(t => t.UIGroupID).HasColumnName("UIGroupID");
            this.Property(t => t.PolicyTypeID).HasColumnName("PolicyTypeID");

            // Relationships
            this.HasRequired(t => t.PolicyType)
                .WithMany(t => t.Policy)
                .HasForeignKey(d => d.PolicyTypeID);
            // HasOptional lets UIGroupID be null, so a policy may belong to no UI group. EF needs
            // a nullable foreign key type for such an optional link.
            this.HasOptional(t => t.PolicyUIGroup)
                .WithMany(t => t.Policy)
                .HasForeignKey(d => d.UIGroupID);
        }
    }
}
