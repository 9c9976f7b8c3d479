/*
 * Reads and writes group membership through the typed GroupMembersTableAdapter. Each method makes
 * a fresh adapter and points it at Connections.CurrentConnection before use, so each call stands
 * on its own and no state is kept between calls. Loading by kind picks one of four adapter
 * queries, and Update and Clear log any failure before rethrowing it.
 */
using System;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class GroupMembers
    {
        public garsaTraDataSet.GroupMembersDataTable Load()
        {
            // Passes Guid.Empty as the group key to the single-key overload.
            return Load(Guid.Empty);
        }

        public garsaTraDataSet.GroupMembersDataTable Load(Guid GroupGUID)
        {
            garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupMembersTableAdapter lAdapter = new garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupMembersTableAdapter();
            lAdapter.Connection.ConnectionString = garsaTra.DataLayer.Connections.CurrentConnection;
            return lAdapter.GetDataByGroupGUID(GroupGUID);
        }

        /// <summary>
        /// Chooses the query by Kind. A Kind not named in the switch leaves lDataTable null, so a
        /// caller can get null back.
        /// </summary>
        public garsaTraDataSet.GroupMembersDataTable Load(Guid GroupGUID, bool LastNameFirst, bool SelectedOnly, GroupKind Kind)
		{
			garsaTraDataSet.GroupMembersDataTable	lDataTable	= null;
			garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupMembersTableAdapter	lAdapter	= new garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupMembersTableAdapter();
			lAdapter.Connection.ConnectionString = garsaTra.DataLayer.Connections.CurrentConnection;

            switch (Kind)
			{
				case GroupKind.Employee:
					lDataTable = lAdapter.GetEmployeeGroupDataByGroupGuid(GroupGUID, LastNameFirst, SelectedOnly);
					break;
				case GroupKind.Activity:
                    lDataTable = lAdapter.GetActivityGroupDataByGroupGuid(GroupGUID, LastNameFirst, SelectedOnly);
					break;
				case GroupKind.Site:
					lDataTable = lAdapter.GetSiteGroupDataByGroupGuid(GroupGUID, LastNameFirst, SelectedOnly);
					break;
                // The equipment query takes no LastNameFirst argument, so that flag has no effect
                // for this kind.
                case GroupKind.Equipment:
                    lDataTable = lAdapter.GetEquipmentGroupDataByGroupGuid(GroupGUID, SelectedOnly);
                    break;
            } // switch

			return lDataTable;
		}

        /// <summary>
        /// Exceptions are logged and rethrown, so a caller can tell whether the save succeeded.
        /// </summary>
        public void	Update(garsaTraDataSet.GroupMembersDataTable	dataTable)
		{
            try
            {
                using (garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupMembersTableAdapter lAdapter = new garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupMembersTableAdapter())
                {
                    lAdapter.Connection.ConnectionString = garsaTra.DataLayer.Connections.CurrentConnection;
                    // The adapter sends an insert, update or delete for each row according to its
                    // RowState.
                    lAdapter.Update(dataTable);
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Empty, ex);
                // A bare throw keeps the original stack trace of the logged exception.
                throw;
            }
        }

        /// <summary>
        /// Removes every member of a group. Failures are logged and rethrown, just as in Update.
        /// </summary>
        public void	Clear(System.Guid	GroupGUID)
		{			
            try
            {
                using (garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupMembersTableAdapter lAdapter = new garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupMembersTableAdapter())
                {
                    lAdapter.Connection.ConnectionString = garsaTra.DataLayer.Connections.CurrentConnection;
                    lAdapter.ClearByGroupGUID(GroupGUID);
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Empty, ex);
                throw;
            }
        }
    }
}
