/*
 * Loads security role holder rows with no filter arguments and writes a changed table back,
 * creating a new generated adapter for each call.
 */
namespace garsaTra.Security.DataLayer
{
    public class SecurityRoleHolder
    {
        public securityDataSet.SecurityRoleHolderDataTable Load()
        {
            securityDataSetTableAdapters.SecurityRoleHolderTableAdapter tableAdapter = new securityDataSetTableAdapters.SecurityRoleHolderTableAdapter();
            tableAdapter.Connection.ConnectionString = Connection.CurrentConnection;
            return tableAdapter.GetData();
        }

        public void Update(securityDataSet.SecurityRoleHolderDataTable dataTable)
        {
            using (securityDataSetTableAdapters.SecurityRoleHolderTableAdapter tableAdapter = new securityDataSetTableAdapters.SecurityRoleHolderTableAdapter())
            {
                // Set before Update so the write goes to the database named by
                // Connection.CurrentConnection rather than whatever string the adapter held when
                // it was created.
                tableAdapter.Connection.ConnectionString = Connection.CurrentConnection;
                tableAdapter.Update(dataTable);
            }
        }
    }
}
