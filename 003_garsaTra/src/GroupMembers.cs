/*
 * Caches one GroupMembers table from the data layer and edits it in memory. Items and each editing
 * method load the table on first use, passing an empty group guid when no other Load ran.
 * Additions stay local until Update sends the whole table to the data layer, while
 * DeleteGroupMember saves immediately. ClearGroupMembers clears the group through the data layer
 * and drops the cache, so the next access reloads it.
 */
using System;
using System.Data;

using garsaTra.DataLayer;

namespace garsaTra
{
	public class GroupMembers {
		private garsaTraDataSet.GroupMembersDataTable _groupMembers;
		public garsaTraDataSet.GroupMembersDataTable Items {
			get {
				if (_groupMembers == null) Load();
				return _groupMembers;
			}
		}

		public void Load() {
			Load(System.Guid.Empty);
		}

		public void Load(Guid GroupGuid) {
			DataLayer.GroupMembers grdl = new DataLayer.GroupMembers();
			_groupMembers = grdl.Load(GroupGuid);
		}

		public void Load(Guid GroupGuid, bool LastNameFirst, bool SelectedOnly, DataLayer.GroupKind Kind) {
			DataLayer.GroupMembers gmdl = new DataLayer.GroupMembers();
			_groupMembers = gmdl.Load(GroupGuid, LastNameFirst, SelectedOnly, Kind);
		}

		public void ClearGroupMembers(Guid groupGuid) {
            DataLayer.GroupMembers gmdl = new DataLayer.GroupMembers();
            gmdl.Clear(groupGuid);
			_groupMembers = null;
		}

		public void AddEmployeeToGroup(Guid groupGuid, Guid memberGuid) {
			if (_groupMembers == null) Load();

			// The duplicate check covers every cached row whatever its group, so a member already
			// present under another group is not added again.
			DataRow[] rows = _groupMembers.Select(string.Format("MemberGuid = '{0}'", memberGuid));
			if (rows.Length == 0) {
                _groupMembers.AddGroupMembersRow((short)1, System.Guid.NewGuid(), groupGuid, memberGuid, (short)1, string.Empty, null, string.Empty, 1);
			}
		}

		public void AddGroupMember(Guid groupMemberGuid, Guid groupGuid, Guid memberGuid, GroupKind kind) {
			if (groupMemberGuid == Guid.Empty){
				// A generated guid never matches an existing row, so the duplicate check below
				// matters only for guids supplied by the caller.
				groupMemberGuid = Guid.NewGuid();
			}
			if (_groupMembers == null) Load();

			DataRow[] rows = _groupMembers.Select(string.Format("GroupMemberGuid = '{0}'", groupMemberGuid));
			if (rows.Length == 0) {
                _groupMembers.AddGroupMembersRow((short)1, groupMemberGuid, groupGuid, memberGuid, (short)kind, string.Empty, null, string.Empty, 0);
			}
		}

		public void DeleteGroupMember(Guid groupMemberGuid, Guid groupGuid, Guid memberGuid, GroupKind kind) {
			if (_groupMembers == null) Load();

			DataRow[] rows = _groupMembers.Select(string.Format("GroupMemberGuid = '{0}'", groupMemberGuid.ToString()));
			// Acts only on exactly one match. Update sends every pending change in the table, not
			// just this deletion, and AcceptChanges then drops the deleted row from the cache.
			if (rows.Length == 1) {
				rows[0].Delete();
				Update();
				_groupMembers.AcceptChanges();
			}
		}

		public bool IsMemberOfGroup(Guid memberGuid, Guid groupGuid) {
			if (_groupMembers == null) Load();

			DataRow[] rows = _groupMembers.Select(string.Format("MemberGuid = '{0}' AND GroupGuid = '{1}'", memberGuid.ToString(), groupGuid.ToString()));
			if (rows.Length == 0) return false;
			return true;
		}

		public void Update() {
			if (_groupMembers == null) Load();

			DataLayer.GroupMembers gmdl = new DataLayer.GroupMembers();
			gmdl.Update(_groupMembers);
		}

        public void Dispose() {
            if (_groupMembers != null) _groupMembers.Dispose();
        }
    }
}
