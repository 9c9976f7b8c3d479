/*
 * Holds a process-wide connection string override; while it is empty, reads fall back to the
 * shared garsaTra.DataLayer connection.
 */
namespace garsaTra.Security.DataLayer
{
    public class Connection
    {
        private static string _CurrentConnection = string.Empty;
        public static string CurrentConnection
        {
            get { return _CurrentConnection.Length > 0 ? _CurrentConnection : garsaTra.DataLayer.Connections.CurrentConnection; }
            set { _CurrentConnection = value; }
        }
    }
}
