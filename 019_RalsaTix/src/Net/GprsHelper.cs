using OpenNETCF.Net;

namespace RalsaTix.Net
{
    /// <summary>
    /// Connection method 1 without WiFi: the phone's data connection, opened and released through
    /// the Connection Manager (as ModemHelper does for a dial-up entry).
    /// </summary>
    class GprsHelper
    {
        private ConnectionManager _connectionManager;

        public void Connect(ConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
            _connectionManager.Connect(true, ConnectionMode.AutoSelect);
        }

        public void Disconnect()
        {
            if (_connectionManager != null && _connectionManager.Status == ConnectionStatus.Connected)
            {
                _connectionManager.RequestDisconnect();
            }
        }
    }
}
