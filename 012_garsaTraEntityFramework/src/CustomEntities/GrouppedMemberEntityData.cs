using System;

namespace garsaTra.EntityFramework.CustomEntities
{
    /// <summary>
    /// Flat row of a group member. MemberKind and MemberStatus stay short codes, and GroupGUID is
    /// nullable, so a member may have no group.
    /// </summary>
    public class GrouppedMemberEntityData
    {
        public Guid GrouppedMemberEntityDataGUID { get; set; }

        public Guid? GroupGUID { get; set; }

        public string GroupName { get; set; }
        
        public short GroupMemberCreatedDeviceTypeID { get; set; }
        
        public Guid? MemberGUID { get; set; }
        
        public short MemberStatus { get; set; }
        
        public short MemberKind { get; set; }
        
        public string MemberName { get; set; }
        
        public string MemberNumber { get; set; }
    }
}
