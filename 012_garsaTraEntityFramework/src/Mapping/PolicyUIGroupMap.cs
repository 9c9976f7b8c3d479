/*
 * Maps PolicyUIGroup to tb_PolicyUIGroup, keyed by UIGroupID, which Policy.UIGroupID may point at.
 * UIGroupName gets no required flag or length limit, so EF applies its defaults.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PolicyUIGroupMap : EntityTypeConfiguration<PolicyUIGroup>
    {
        public PolicyUIGroupMap()
        {
            // Primary Key
            this.HasKey(t => t.UIGroupID);

            // Properties
            // Table & Column Mappings
            this.ToTable("tb_PolicyUIGroup");
            this.Property(t => t.UIGroupID).HasColumnName("UIGroupID");
            this.Property(t => t.UIGroupName).HasColumnName("UIGroupName");
        }
    }
}
