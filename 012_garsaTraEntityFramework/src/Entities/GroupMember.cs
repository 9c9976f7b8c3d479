/*
 * Links a member GUID to a group GUID under its own GUID, with optional status and kind, and has
 * no navigation properties.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class GroupMember
    {
        public Nullable<short> Status { get; set; }
        public System.Guid GroupMemberGuid { get; set; }
        public Nullable<System.Guid> GroupGuid { get; set; }
        public Nullable<System.Guid> MemberGuid { get; set; }
        public Nullable<short> Kind { get; set; }
    }
}
