/*
 * Maps the shift-to-policy-group link table, keyed by the pair of GUIDs. No relationships are
 * configured here, so this map ties neither GUID to a shift or policy group entity.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ShiftPolicyGroupMap : EntityTypeConfiguration<ShiftPolicyGroup>
    {
        public ShiftPolicyGroupMap()
        {
            // Primary Key
            this.HasKey(t => new {t.ShiftGuid, t.PolicyGroupGuid});

            // Table & Column Mappings
            this.ToTable("ShiftPolicyGroup");
            this.Property(t => t.ShiftGuid).HasColumnName("ShiftGuid");
            this.Property(t => t.PolicyGroupGuid).HasColumnName("PolicyGroupGuid");
        }
    }
}
