/*
 * Maps site-to-policy-group link rows to tb_SitePolicyGroup. The key is the SiteID and
 * PolicyGroupID pair, so each pair is stored at most once.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class SitePolicyGroupMap : EntityTypeConfiguration<SitePolicyGroup>
    {
        public SitePolicyGroupMap()
        {
            // Primary Key
            this.HasKey(t => new { t.SiteID, t.PolicyGroupID });

            // Table & Column Mappings
            this.ToTable("tb_SitePolicyGroup");
            this.Property(t => t.SiteID).HasColumnName("SiteID");
            // Each row must reference an existing PolicyGroup through PolicyGroupID, and
            // PolicyGroup.SitePolicyGroups gives the reverse list.
            this.Property(t => t.PolicyGroupID).HasColumnName("PolicyGroupID");

            // Relationships
            this.HasRequired(t => t.PolicyGroup)
                .WithMany(t => t.SitePolicyGroups)
                .HasForeignKey(d => d.PolicyGroupID);
        }
    }
}
