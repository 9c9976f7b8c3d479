/*
 * Reads and saves security role rows through the generated SecurityRoleTableAdapter, pointing the
 * adapter at Connection.CurrentConnection before each call.
 */
using System;

namespace garsaTra.Security.DataLayer
{
    public class SecurityRole
    {
        public securityDataSet.SecurityRoleDataTable Load(Guid SecurityOptionUIGroupGUID)
        {
            securityDataSetTableAdapters.SecurityRoleTableAdapter tableAdapter = new securityDataSetTableAdapters.SecurityRoleTableAdapter();
            tableAdapter.Connection.ConnectionString = Connection.CurrentConnection;
            // The first GetData argument is always Guid.Empty here, so callers choose only the UI
            // group GUID.
            return tableAdapter.GetData(Guid.Empty, SecurityOptionUIGroupGUID);
        }

        public void Update(securityDataSet.SecurityRoleDataTable dataTable)
        {
            using (securityDataSetTableAdapters.SecurityRoleTableAdapter tableAdapter = new securityDataSetTableAdapters.SecurityRoleTableAdapter())
            {
                tableAdapter.Connection.ConnectionString = Connection.CurrentConnection;
                // Rows are written back according to their RowState.
                tableAdapter.Update(dataTable);
            }
        }
    }
}
