/*
 * Answers questions about the handheld it runs on by reading Windows CE registry values, querying
 * SystemParametersInfoW for OEM and platform strings, and asking the kernel for a device
 * identifier. GetOemInfo and GetDeviceID catch DllNotFoundException and fall back to
 * ReadMachineFile, which reads Linux system files and turns any failure into null so sources can
 * be chained with ??. The parameterless string getters call their onError overloads with null and
 * turn that null into an empty string. DisableButton5 and IncreaseBacklightTimeout write to the
 * registry; the other methods only read.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.WindowsCE.Forms;

namespace garsaTra.CF.Util
{
    /// <summary>
    /// Wrapper for SystemParametersInfo 
    /// </summary>
    public class DeviceSupport
    {
        /// <summary>
        /// Returns zero on failure; the text lands in the StringBuilder, and uiParam carries its
        /// capacity in characters.
        /// </summary>
        [DllImport("Coredll.dll", CharSet = CharSet.Unicode)]
        private static extern int SystemParametersInfoW(
            uint uiAction,       // system parameter to query or set
            uint uiParam,        // depends on action to be taken
            StringBuilder pvParam,       // depends on action to be taken
            uint fWinIni         // user profile update flag
        );

        [DllImport("coredll.dll")]
        private static extern bool UnregisterFunc1(uint modifiers, int keyID);

        /// <summary>
        /// Action codes passed as uiAction; only SPI_GETOEMINFO and SPI_GETPLATFORMTYPE are used in
        /// this class.
        /// </summary>
        public enum SystemParametersInfoActions : uint
        {
            SPI_GETPLATFORMTYPE = 0x0101,
            SPI_GETOEMINFO = 0x0102,
            SPI_GETPROJECTNAME = 0x0103,
            SPI_GETPLATFORMNAME = 0x0104,
            SPI_GETBOOTMENAME = 0x0105,
            SPI_GETPLATFORMMANUFACTURER = 0x0106,
            SPI_GETUUID = 0x0107,
            SPI_GETGUIDPATTERN = 0x0108,
        }

        public static bool IsPharos535()
        {
            // Registry.GetValue returns null when the key is missing, so a missing key and a
            // different product both give false; the comparison is exact and case-sensitive.
            string s = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\Drivers\USB\FunctionDrivers\RNDIS", "Product", null);

            if (s == "Pharos 535")
            {
                return true;
            }
            return false;
        }

        public static bool IsTreo800w()
        {
            // The default "" covers a missing value and null covers a missing key; the string is
            // lower-cased and the model name may appear anywhere in it.
            string s = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Palm\Version", "SoftwareVersionString", "");

            if (s == null)
            {
                return false;
            }

            if (s.ToLower().Contains("treo800w"))
            {
                return true;
            }
            return false;
        }

        public static bool IsUsingNetworkTime()
        {
            object o = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Time\NetworkTime", "enable", null);

            // Only a value of exactly 1 counts as enabled; a missing key or value gives null and
            // therefore false.
            if (o != null && ((int)o) == 1)
            {
                return true;
            }
            return false;
        }

        public static bool HasIR()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Drivers\BuiltIn\IrCOMM");
            if (key == null)
            {
                return false;
            }
            return true;
        }

        public static string GetDeviceName()
        {
            return (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\Ident", "Name", null);
        }

        public static string GetOemInfo(string onError)
        {
            // The capacity of 200 is also handed to the API as the buffer size, so it is told to
            // write at most 200 characters.
            StringBuilder sb = new StringBuilder(200);

            try
            {
                if (SystemParametersInfoW((uint)DeviceSupport.SystemParametersInfoActions.SPI_GETOEMINFO, (uint) sb.Capacity, sb, 0) == 0)
                {
                    return onError;
                }
            }
            catch (DllNotFoundException)
            {
                // Not Windows CE: the maker's model name as the firmware gives it.
                string model = ReadMachineFile("/sys/class/dmi/id/product_name") ?? ReadMachineFile("/proc/device-tree/model");
                // The DMI product name is tried before the device-tree model; if both are absent
                // or empty, the caller's onError value is returned.
                return model ?? onError;
            }

            return sb.ToString();
        }

        public static string GetOemInfo()
        {
            string s = GetOemInfo(null);
            if (s == null)
            {
                return "";
            }
            return s;
        }

        public static string GetPlatformType(string onError)
        {
            StringBuilder sb = new StringBuilder(200);

            // Returns onError when the API reports failure; a DllNotFoundException is not caught
            // here and reaches the caller.
            if (SystemParametersInfoW((uint)DeviceSupport.SystemParametersInfoActions.SPI_GETPLATFORMTYPE, (uint) sb.Capacity, sb, 0) == 0)
            {
                return onError;
            }

            return sb.ToString();
        }

        public static string GetPlatformType()
        {
            string s = GetPlatformType(null);
            if (s == null)
            {
                return "";
            }
            return s;
        }

        public static string GetPlatformName()
        {
            // Any platform value other than the three listed maps to "Unknown".
            switch (SystemSettings.Platform)
            {
                case WinCEPlatform.PocketPC:
                    return "PocketPC";

                case WinCEPlatform.Smartphone:
                    return "Smartphone";

                case WinCEPlatform.WinCE:
                    return "WinCE";

                default:
                    return "Unknown";
            }
        }

        public static void DisableButton5()
        {
            string key = "HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Shell\\Keys\\40C5";
            // Reads the key's unnamed default value; nothing is changed when it is absent or
            // doesn't mention Record.lnk.
            string val = (string)Microsoft.Win32.Registry.GetValue(key, "", null);
            if (val != null)
            {
                // assumme this is the camera key
                if (val.Contains("Record.lnk"))
                {
                    const int MOD_WIN = 0x0008;
                    const int VK_TRAC = 0xC5;

                    // The registry entry is rewritten only when UnregisterFunc1 succeeds for the
                    // Win modifier plus key code 0xC5, so a failed unregister leaves the setting
                    // as it was.
                    if (UnregisterFunc1(MOD_WIN, VK_TRAC))
                    {
                        Microsoft.Win32.Registry.SetValue(key, "", "");
                        Microsoft.Win32.Registry.SetValue(key, "Flags", (int) 9);
                    }
                }
            }
        }


        /// <summary>
        /// Sets the backlight timeout on battery power to 120
        /// </summary>
        public static void IncreaseBacklightTimeout()
        {
            Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\ControlPanel\BackLight", "BatteryTimeout", 120);
        }




        /// <summary>
        /// These imports are for getting the Device ID
        /// </summary>
        static int FILE_DEVICE_HAL = 0x00000101;
        static int FILE_ANY_ACCESS = 0;
        static int METHOD_BUFFERED = 0;
        /// <summary>
        /// With the values above this evaluates to (0x101 &lt;&lt; 16) | (21 &lt;&lt; 2) =
        /// 0x01010000 | 0x54 = 0x01010054.
        /// </summary>
        static int IOCTL_HAL_GET_DEVICEID = (FILE_DEVICE_HAL << 16) | (FILE_ANY_ACCESS << 14) | (21 << 2) | (METHOD_BUFFERED);

        const int FORMAT_VERSION = 1;       

        /// <summary>
        /// Gets the device's unique id
        /// </summary>
        /// <returns>A string with the device ID</returns>
        public static string GetDeviceIDOrig()
        {
           
            // Up to 256 bytes of the kernel's reply land here; the header fields read below are
            // offsets and sizes into this same buffer.
            byte[] dataIn = new byte[256];
            int inSize = dataIn.Length;
            int outSize = 0;

            bool result = KernelIoControl(IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0, dataIn, inSize, ref outSize);
            if (!result)
            {
                return null;
            }

            // Header integers at byte positions 4, 12 and 16 give where the identifier starts and
            // the two lengths that bound the trailing hex run.
            int idOffset = BitConverter.ToInt32(dataIn, 4); 
            int idSize =  BitConverter.ToInt32(dataIn, 12);
            int guidSize = BitConverter.ToInt32(dataIn, 16);

            StringBuilder strbuilder = new StringBuilder();

            // The first 10 bytes at idOffset are printed as one 8-digit and three 4-digit
            // uppercase hex groups, each followed by a dash, before the raw bytes are appended.
            strbuilder.Append(string.Format("{0:X8}-{1:X4}-{2:X4}-{3:X4}-",
                BitConverter.ToInt32(dataIn, idOffset),
                BitConverter.ToInt16(dataIn, idOffset + 4),
                BitConverter.ToInt16(dataIn, idOffset + 6),
                BitConverter.ToInt16(dataIn, idOffset + 8)));

            // Bytes from index idSize up to idSize + guidSize are appended as two hex digits each,
            // with no separators.
            for (int i = idSize; i < idSize + guidSize; i++)
            {
                strbuilder.Append(string.Format("{0:X2}", dataIn[i]));
            }

            return strbuilder.ToString();
        }


        [DllImport("coredll.dll")]
        private static extern bool KernelIoControl(int IoControlCode, IntPtr InputBuffer, int InputBufferSize, byte[] OutputBuffer, int OutputBufferSize, ref int BytesReturned);

        [DllImport("coredll.dll")]
        private static extern int GetDeviceUniqueID(
            [In, Out] byte[] appdata, int cbApplictionData,
            int dwDeviceIDVersion,
            [In, Out] byte[] deviceIDOuput, out uint pcbDeviceIDOutput);

        public static string GetDeviceID()
        {
            // This text is the application data mixed into the identifier, so a different string
            // gives a different ID on the same device.
            string data = "Mitato";           
                  
            byte[] appData = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                appData[i] = (byte)data[i];
            }
            int cbAppData = appData.Length;
            int dwDeviceIDVersion = FORMAT_VERSION;
            // Twenty bytes hold the identifier; the fallback SHA-1 digest is also 20 bytes, so the
            // formatting loop sees the same length either way.
            byte[] deviceIDOutput = new byte[20];
            uint pcbDeviceIDOutput = 20;

            // Call GetDeviceUniqueID.
            try
            {
                GetDeviceUniqueID(appData, cbAppData, dwDeviceIDVersion, deviceIDOutput, out pcbDeviceIDOutput);
            }
            catch (DllNotFoundException)
            {
                // Not Windows CE: as GetDeviceUniqueID does, a SHA-1 of the machine's own ID and the application data.
                string machineId = ReadMachineFile("/etc/machine-id") ?? Environment.MachineName;
                byte[] idBytes = Encoding.ASCII.GetBytes(machineId);
                byte[] all = new byte[idBytes.Length + appData.Length];
                idBytes.CopyTo(all, 0);
                appData.CopyTo(all, idBytes.Length);
                // The machine ID bytes come first, then the application data, and the 20-byte
                // SHA-1 digest replaces the output buffer.
                deviceIDOutput = System.Security.Cryptography.SHA1.Create().ComputeHash(all);
            }


            // Convert each byte to an unsigned char and output in hex: two chars per byte. 
            StringBuilder strbuilder = new StringBuilder();
            // Each pass writes four bytes; with 20 bytes i runs 0, 4, 8, 12, 16, giving five
            // 8-digit lowercase groups joined by four dashes, 44 characters in all.
            for (int i = 0; i < deviceIDOutput.Length; i+=4)
            {
                strbuilder.Append(String.Format("{0:x2}", deviceIDOutput[i]));
                strbuilder.Append(String.Format("{0:x2}", deviceIDOutput[i+1]));
                strbuilder.Append(String.Format("{0:x2}", deviceIDOutput[i + 2]));
                strbuilder.Append(String.Format("{0:x2}", deviceIDOutput[i + 3]));

                if (i + 4 < deviceIDOutput.Length)
                {
                    strbuilder.Append("-");
                }
            }

            return strbuilder.ToString();
        }

        private static string ReadMachineFile(string path)
        {
            try
            {
                // NUL, space and newline characters are stripped from both ends, which removes the
                // terminator device-tree files carry and the newline at the end of machine-id.
                string s = System.IO.File.ReadAllText(path).Trim('\0', ' ', '\n');
                return s.Length > 0 ? s : null;
            }
            catch (Exception)
            {
                // Any read failure, such as a missing file or denied access, becomes null so
                // callers can fall through to the next source with ??.
                return null;
            }
        }
    }
}
