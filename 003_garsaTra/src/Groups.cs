/*
 * Caches the groups table from the data layer and edits rows in memory (add, rename, deactivate,
 * delete and reorder) until Update sends the table back. Items and every editing method except
 * ChangeOrder load all groups on first use, while LoadByKind replaces the cache with one kind.
 * Columns are read by index: 0 status, 1 group guid, 2 name and 4 list position, matching the
 * argument order of AddGroupsRow. XML collection is handed to the data layer.
 */
using System;
using System.Data;
using System.Xml;

using garsaTra.DataLayer;
using garsaTra.Common;

namespace garsaTra
{
    public class Groups : IXmlEntity, IDisposable {
		private garsaTraDataSet.GroupsDataTable _groups;
		public garsaTraDataSet.GroupsDataTable Items{
			get {
				if (_groups == null) Load();
				return _groups;
			}
		}

		public void Load() {
			DataLayer.Groups grdl = new DataLayer.Groups();
			_groups = grdl.Load();
		}

        public dsClockPoint.EmployeesAndCrewsDataTable GetGroupsAndEmployees(bool LastNameFirst) {
            dsClockPoint.EmployeesAndCrewsDataTable dt = null;
            using (DataLayer.Groups grdl = new DataLayer.Groups()) {
                dt = grdl.GetGroupsAndAllEmployees(LastNameFirst);
            }
            return dt;
        }

		public void LoadByKind(GroupKind Kind) {
			DataLayer.Groups grdl = new DataLayer.Groups();
			_groups = grdl.LoadByKind(Kind);
		}

		public bool GroupNameExists(string name) {
			if (_groups == null) Load();

			// Single quotes are doubled so that a name containing an apostrophe still forms a
			// valid filter.
			DataRow[] rows = _groups.Select(string.Format("Name = '{0}'", name.Replace("'", "''")));
			if (rows.Length == 0) return false;
			return true;
		}

		public void AddGroup(Guid groupGuid, string name, GroupKind kind, long listPosition) {
			if (_groups == null) Load();

			DataRow[] rows = _groups.Select(string.Format("GroupGuid = '{0}'", groupGuid.ToString()));
			if (rows.Length == 0) {
				_groups.AddGroupsRow(1, groupGuid, name, (short)kind, listPosition);
			}
		}

		public void RenameGroup(Guid groupGuid, string name) {
			if (_groups == null) Load();

			DataRowCollection drc = _groups.Rows;
			foreach (DataRow dr in drc) {
				// Stops at the first match. An unknown guid changes nothing.
				if ((Guid)dr.ItemArray[1] == groupGuid) { 
					dr[2] = name;
					break;
				}
			}
		}

		public void DeleteGroup(Guid groupGuid) {
			if (_groups == null) Load();

			DataRow[] rows = _groups.Select(string.Format("GroupGuid = '{0}'", groupGuid.ToString()));
			if (rows.Length > 0) {
				// Marks the row for deletion at the next Update. A row added since the last load
				// is removed from the table at once.
				rows[0].Delete();
			}
		}

		public void DeactivateGroup(Guid groupGuid) {
			if (_groups == null) Load();

			DataRowCollection drc = _groups.Rows;
			foreach (DataRow dr in drc) {
				if ((Guid)dr.ItemArray[1] == groupGuid) {
					dr[0] = 0;
					break;
				}
			}
		}

		public void Update() {
			if (_groups == null) Load();

			DataLayer.Groups grdl = new DataLayer.Groups();
			grdl.Update(_groups);
		}

		public void ChangeOrder(Guid groupGuid, int delta) {
			// Requires the cache to be loaded already, because this method does not load it.
			// Example: the group at position 3 with delta -1 moves the row at position 2 to 3 and
			// the group to 2. If no row sits at the target position, only the group moves.
			DataRowCollection groups = _groups.Rows;
			long id = -1;
			foreach (DataRow dr in groups) {
				if ((Guid)dr.ItemArray[1] == groupGuid) {
					id = (long)dr.ItemArray[4];
					break;
				}
			}

			foreach (DataRow dr in groups) {
				long pos = (long)dr.ItemArray[4];
				if (pos == (id + delta)) {
					dr[4] = id;
					break;
				}
			}
			foreach (DataRow dr in groups) {
				if ((Guid)dr.ItemArray[1] == groupGuid) {
					dr[4] = id + delta;
					break;
				}
			}
		}

		public void Dispose() {
			if (_groups != null) _groups.Dispose();
		}

        public bool ProcessXML(bool remoteLinx, System.Guid packetGUID, System.Xml.XmlDocument employees, garsaTra.Common.CollectorType deviceType, string deviceName, string appName, string version) {
            // Does no work and always reports success.
            return true;
        }
        public System.Xml.XmlDocument CollectXml(System.Xml.XmlDocument doc) {
            using (garsaTra.DataLayer.Groups grdl = new garsaTra.DataLayer.Groups()) {
                grdl.AddGroupsXml(doc);
            }
            return doc;
        }

        #region IDisposable Members

        /// <summary>
        /// Empty. A using statement calls this explicit implementation, so the cached table is
        /// freed only when the public Dispose is called on a Groups reference.
        /// </summary>
        void IDisposable.Dispose() {
        }

        #endregion
    }
}
