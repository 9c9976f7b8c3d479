/*
 * Loads security role option rows and saves changes to them through the generated
 * SecurityRoleOptionTableAdapter, retargeting its connection to Connection.CurrentConnection on
 * every Load and Update.
 */
using System;

namespace garsaTra.Security.DataLayer
{
    public class SecurityRoleOption
    {
        public securityDataSet.SecurityRoleOptionDataTable Load()
        {
            securityDataSetTableAdapters.SecurityRoleOptionTableAdapter tableAdapter = new securityDataSetTableAdapters.SecurityRoleOptionTableAdapter();
            tableAdapter.Connection.ConnectionString = Connection.CurrentConnection;
            // GetData takes a single GUID argument, which is fixed at Guid.Empty, so this method
            // has no caller-supplied filter.
            return tableAdapter.GetData(Guid.Empty);
        }

        public void Update(securityDataSet.SecurityRoleOptionDataTable dataTable)
        {
            using (securityDataSetTableAdapters.SecurityRoleOptionTableAdapter tableAdapter = new securityDataSetTableAdapters.SecurityRoleOptionTableAdapter())
            {
                tableAdapter.Connection.ConnectionString = Connection.CurrentConnection;
                tableAdapter.Update(dataTable);
            }
        }
    }
}
