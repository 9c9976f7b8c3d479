/*
 * Maps GroupMember to tb_GroupMember with its own GroupMemberGuid key, so the key alone does not
 * stop the same GroupGuid and MemberGuid pair from appearing in two rows.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class GroupMemberMap : EntityTypeConfiguration<GroupMember>
    {
        public GroupMemberMap()
        {
            // Primary Key
            this.HasKey(t => t.GroupMemberGuid);

            // Properties
            // Table & Column Mappings
            this.ToTable("tb_GroupMember");
            // Status, GroupGuid, MemberGuid and Kind are mapped as plain columns, with no
            // relationships in this map.
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.GroupMemberGuid).HasColumnName("GroupMemberGuid");
            this.Property(t => t.GroupGuid).HasColumnName("GroupGuid");
            this.Property(t => t.MemberGuid).HasColumnName("MemberGuid");
            this.Property(t => t.Kind).HasColumnName("Kind");
        }
    }
}
