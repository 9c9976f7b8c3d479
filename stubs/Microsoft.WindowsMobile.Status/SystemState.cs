// Stands in for Microsoft.WindowsMobile.Status.dll: SystemState, answered from what this machine has.
using System.IO;
using System.Net.NetworkInformation;

namespace Microsoft.WindowsMobile.Status
{
    public static class SystemState
    {
        /// <summary>
        /// A video capture device (/dev/video*) is present.
        /// </summary>
        public static bool CameraPresent
        {
            get { return Directory.Exists("/dev") && Directory.GetFiles("/dev", "video*").Length > 0; }
        }

        /// <summary>
        /// A mobile broadband (WWAN) interface is present.
        /// </summary>
        public static bool PhoneRadioPresent
        {
            get
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.NetworkInterfaceType == NetworkInterfaceType.Wwanpp || ni.NetworkInterfaceType == NetworkInterfaceType.Wwanpp2)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The network connections that are up, loopback aside.
        /// </summary>
        public static int ConnectionsCount
        {
            get
            {
                int count = 0;
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// No docking cradle (ActiveSync) exists on this machine.
        /// </summary>
        public static bool CradlePresent
        {
            get { return false; }
        }
    }
}
