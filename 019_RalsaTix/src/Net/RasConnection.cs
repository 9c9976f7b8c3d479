using System;
using System.Runtime.InteropServices;

namespace RalsaTix.Net
{
    /// <summary>
    /// One open RAS (dial-up) connection, as CeRas enumerates or dials it.
    /// </summary>
    internal class RasConnection
    {
        [DllImport("coredll", SetLastError = true)]
        private static extern int RasHangUp(IntPtr session);

        private IntPtr _handle;

        public RasConnection(IntPtr handle, string name)
        {
            _handle = handle;
            Name = name;
        }

        public string Name { get; private set; }

        public void HangUp()
        {
            RasHangUp(_handle);
        }
    }
}
