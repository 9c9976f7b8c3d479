/*
 * Returns Connections.ApplicationsConnection, not CurrentConnection, as the connection string for
 * users of IDbConnectionAdapter.
 */
using MitaTo.SaaS.Common;

namespace garsaTra.DataLayer
{
    public class TimeSummitDbConnectionAdapter : IDbConnectionAdapter
    {
        public string GetConnectionString()
        {
            return Connections.ApplicationsConnection;
        }
    }
}
