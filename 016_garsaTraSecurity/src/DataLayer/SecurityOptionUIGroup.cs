/*
 * Reads all security option UI group rows through a generated table adapter, after pointing the
 * adapter at the connection string chosen by Connection.CurrentConnection.
 */
using garsaTra.Security.DataLayer.securityDataSetTableAdapters;
using SecurityOptionUIGroupDataTable = garsaTra.Security.DataLayer.securityDataSet.SecurityOptionUIGroupDataTable;

namespace garsaTra.Security.DataLayer
{
    public class SecurityOptionUIGroup
    {
        public SecurityOptionUIGroupDataTable Load()
        {
            SecurityOptionUIGroupTableAdapter adapter = new SecurityOptionUIGroupTableAdapter();
            adapter.Connection.ConnectionString = Connection.CurrentConnection;
            return adapter.GetData();
        }
    }
}
