/*
 * Wraps the Windows CE Remote Access Service and WinINet functions from coredll and wininet
 * through platform invoke to manage a dial-up phone book entry named "Cloud Service". VerifyEntry
 * writes that entry, stores its dial credentials from AppSettings and registers it with Connection
 * Manager in the registry. Dial dials an entry, sends an HTTP request through WinINet, and returns
 * a RasConnection, or hangs up and returns null on failure. Connections, Entries and Devices have
 * the native call fill an unmanaged buffer, then copy each fixed-size record out by offset. The
 * hang-up helpers and DeleteEntry work over those results and the same registry key.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.ComponentModel;
using garsaTra.CF.Util;
using System.Windows.Forms;

namespace RalsaTix.Net
{
    // ceras.h hvode header ingår som sample i CF
    

    internal class RasDevice
    {
        /// <summary>
        /// Both values are set only by the constructor and exposed read-only; Devices fills them
        /// from one RASDEVINFO record each.
        /// </summary>
        private string deviceType;
        private string deviceName;

        internal RasDevice(string deviceType, string deviceName)
        {
            this.deviceType = deviceType;
            this.deviceName = deviceName;
        }

        public string DeviceType { get { return deviceType; } }

        public string DeviceName { get { return deviceName; } }
    }

    
    /// <summary>
    /// Every struct here is passed by pointer or reference to coredll, so field order, types and
    /// fixed string sizes must match the native definitions exactly; a change shifts every later
    /// field.
    /// </summary>
    internal static class CeRas
    {
        /// <summary>
        /// Maximum string lengths without the terminating null; each ByValTStr field below adds 1
        /// to make room for that null, e.g. RAS_MaxAreaCode 10 gives the 11-character szAreaCode
        /// buffer.
        /// </summary>
        public struct RASConstants
        {
            public const int RAS_MaxDeviceType = 16;
            public const int RAS_MaxPhoneNumber = 128;
            public const int RAS_MaxIpAddress = 15;
            public const int RAS_MaxIpxAddress = 21;
            public const int MAX_PATH = 260;
            public const int RAS_MaxEntryName = 20;
            public const int RAS_MaxDeviceName = 128;
            public const int RAS_MaxCallbackNumber = 48;
            public const int RAS_MaxAreaCode = 10;
            public const int RAS_MaxPadType = 32;
            public const int RAS_MaxX25Address = 200;
            public const int RAS_MaxFacilities = 200;
            public const int RAS_MaxUserData = 200;
            public const int RAS_MaxReplyMessage = 1024;
            public const int RAS_MaxDnsSuffix = 256;
            public const int UNLEN = 256;
            public const int PWLEN = 256;
            public const int DNLEN = 15;
        }

        /// <summary>
        /// Written by VerifyEntry through RasSetEntryProperties; only a few fields are set there
        /// and the rest are marshalled as zero or empty.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct RASENTRY
        {
            public int dwSize;
            public uint dwfOptions;
            public int dwCountryID;
            public int dwCountryCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxAreaCode + 1/*11*/)]
            public string szAreaCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxPhoneNumber + 1)]
            public string szLocalPhoneNumber;
            public int dwAlternateOffset;
            /// <summary>
            /// Each of the five address fields marshals as four inline bytes through RASIPADDR, so
            /// they take space in the layout even though they are never set here.
            /// </summary>
            public RASIPADDR ipaddr;
            public RASIPADDR ipaddrDns;
            public RASIPADDR ipaddrDnsAlt;
            public RASIPADDR ipaddrWins;
            public RASIPADDR ipaddrWinsAlt;
            public int dwFrameSize;
            public int dwfNetProtocols;
            public int dwFramingProtocol;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.MAX_PATH)]
            public string szScript;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.MAX_PATH)]
            public string szAutodialDll;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.MAX_PATH)]
            public string szAutodialFunc;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxDeviceType + 1)]
            public string szDeviceType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxDeviceName + 1)]
            public string szDeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxPadType + 1)]
            public string szX25PadType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxX25Address + 1)]
            public string szX25Address;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxFacilities + 1)]
            public string szX25Facilities;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxUserData + 1)]
            public string szX25UserData;
            public int dwChannels;
            public int dwReserved1;
            public int dwReserved2;
            public int dwSubEntries;
            public int dwDialMode;
            public int dwDialExtraPercent;
            public int dwDialExtraSampleSeconds;
            public int dwHangUpExtraPercent;
            public int dwHangUpExtraSampleSeconds;
            public int dwIdleDisconnectSeconds;
            public int dwType;
            public int dwEncryptionType;
            public int dwCustomAuthKey;
            public Guid guidId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.MAX_PATH)]
            public string szCustomDialDll;
            public int dwVpnStrategy;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct RASIPADDR
        {
            /// <summary>
            /// Four bytes in field order; the fields are private and nothing in this class assigns
            /// them, so they are always marshalled as zero.
            /// </summary>
            byte a, b, c, d;
        }

        /// <summary>
        /// One record of the array RasEnumDevices fills; the 129-character szDeviceName equals
        /// RAS_MaxDeviceName plus one.
        /// </summary>
        internal struct RASDEVINFO
        {
            public int dwSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxDeviceType + 1)]
            public string szDeviceType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
            public string szDeviceName;
        }

        /// <summary>
        /// lpcb passes the buffer size in bytes by reference, and lpcDevices receives the number of
        /// records written, which Devices uses as its loop count.
        /// </summary>
        [DllImport("coredll", SetLastError = true)]
        internal static extern int RasEnumDevices(IntPtr lpRasDevinfo, ref int lpcb, out int lpcDevices);
        
        /// <summary>
        /// Members run consecutively from 0, so each member's position fixes the number it stands
        /// for; inserting or removing one renumbers every later member.
        /// </summary>
        internal enum RASCONNSTATE : uint
        {
            RASCS_OpenPort = 0,
            RASCS_PortOpened,
            RASCS_ConnectDevice,
            RASCS_DeviceConnected,
            RASCS_AllDevicesConnected,
            RASCS_Authenticate,
            RASCS_AuthNotify,
            RASCS_AuthRetry,
            RASCS_AuthCallback,
            RASCS_AuthChangePassword,
            RASCS_AuthProject,
            RASCS_AuthLinkSpeed,
            RASCS_AuthAck,
            RASCS_ReAuthenticate,
            RASCS_Authenticated,
            RASCS_PrepareForCallback,
            RASCS_WaitForModemReset,
            RASCS_WaitForCallback,
            RASCS_Projected,
            RASCS_RetryAuthentication,
            RASCS_CallbackSetByCaller,
            RASCS_PasswordExpired,
            RASCS_Disconnected
        }

        /// <summary>
        /// Passed by reference to RasDial and RasSetEntryDialParams; strings are explicitly
        /// Unicode, and each fixed buffer is one character longer than its maximum length.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct RASDIALPARAMS
        {
            public int dwSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxEntryName + 1)]
            public string szEntryName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxPhoneNumber + 1)]
            public string szPhoneNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxCallbackNumber + 1)]
            public string szCallbackNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.UNLEN + 1)]
            public string szUserName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.PWLEN + 1)]
            public string szPassword;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.DNLEN + 1)]
            public string szDomain;
        }

        private struct RASCONNSTATUS
        {
            public int dwSize;
            public RASCONNSTATE rasconnstate;
            private int dwError;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxDeviceType + 1)]
            public string szDeviceType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
            public string szDeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxPhoneNumber + 1)]
            public string szPhoneNumber;
        }

        /// <summary>
        /// Reads the state of the given connection handle into status; Dial sets dwSize before the
        /// call.
        /// </summary>
        [DllImport("coredll", SetLastError = true)]
        private static extern uint RasGetConnectStatus(IntPtr Session, ref RASCONNSTATUS status);

        /// <summary>
        /// One RasEnumConnections record; hrasconn and szEntryName are the two values Connections
        /// passes to each RasConnection.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct RASCONN
        {
            public int dwSize;
            public IntPtr hrasconn;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxEntryName + 1)]
            public string szEntryName;
        }

        /// <summary>
        /// Same size-in, count-out convention as RasEnumDevices; Connections takes its record count
        /// from lpcConnections.
        /// </summary>
        [DllImport("coredll", SetLastError = true)]
        internal static extern int RasEnumConnections(IntPtr lprasconn, ref int lpcb, out int lpcConnections);

        /// <summary>
        /// Used to create new or modify existing entries in the RAS phone book.
        /// </summary>
        /// <param name="lpszPhonebook">Phone book entry is to be set in. This is NULL to indicate default phone book</param>
        /// <param name="lpszEntry">Points to a null-terminated string that specifies the name of the entry to create or modify.</param>
        /// <param name="lpRasEntry">Shall point to a RAS_ENTRY structure containing the configuration information for the entry. </param>
        /// <param name="dwEntryInfoSize">Shall be set to the size, in bytes, of the data structure pointed to by lpRasEntry. </param>
        /// <param name="dwDeviceInfoSize">Reserved parameter. Must be 0.</param>
        /// <returns></returns>
        [DllImport("coredll.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int RasSetEntryProperties(string lpszPhonebook, string lpszEntry, ref RASENTRY lpRasEntry, int dwEntryInfoSize, IntPtr lpbDeviceInfo, int dwDeviceInfoSize);

        [DllImport("coredll.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RasGetEntryProperties(string lpszPhonebook, string lpszEntry, ref RASENTRY lpRasEntry, int dwEntryInfoSize, IntPtr lpbDeviceInfo, int dwDeviceInfoSize);

        [DllImport("coredll", SetLastError = true)]
        private static extern int RasSetEntryDialParams(string phoneBookPath, ref RASDIALPARAMS rasDialParam, bool lpfPassword);

        /// <summary>
        /// Dial passes 0 and IntPtr.Zero for NotifierType and notifier; pRasConn receives the
        /// handle that Dial later queries and wraps.
        /// </summary>
        [DllImport("coredll", SetLastError = true)]
        private static extern int RasDial(IntPtr dialExtensions, string phoneBookPath, ref RASDIALPARAMS rasDialParam, int NotifierType, IntPtr notifier, out IntPtr pRasConn);

        [DllImport("coredll", SetLastError = true)]
        private static extern int RasHangUp(IntPtr Session);

        /// <summary>
        /// Internet Extended API
        /// </summary>
        /// <param name="lpszAgent"></param>
        /// <param name="dwAccessType"></param>
        /// <param name="lpszProxy"></param>
        /// <param name="lpszProxyBypass"></param>
        /// <param name="dwFlags"></param>
        /// <returns></returns>
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern IntPtr InternetOpen(
            string lpszAgent,
            int dwAccessType,
            string lpszProxy,
            string lpszProxyBypass,
            int dwFlags);

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetCloseHandle(IntPtr hInternet);

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern IntPtr InternetConnect(
            IntPtr hInternet,
            string lpszServerName,
            int nServerPort,
            string lpszUserName,
            string lpszPassword,
            int dwService,
            int dwFlags,
            int dwContext);

        // Open an HTTP request handle.
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern IntPtr HttpOpenRequest(
            IntPtr hConnect,
            string lpszVerb,
            string lpszObjectName,
            string lpszVersion,
            string lpszReferrer,
            string lplpszAcceptTypes,
            int dwFlags,
            int dwContext);

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool HttpSendRequest(
            IntPtr hRequest,
            string lpszHeaders,
            int dwHeadersLength,
            IntPtr lpOptional,
            int dwOptionalLength);

        // Read from InternetReadFile into buffer.
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetReadFile(
            IntPtr file,
            ref string buffer,
            int dwNumberOfBytesToRead,
            ref int lpdwNumberOfBytesRead);

        /// <summary>
        /// The RasDeleteEntry function removes an entry from the phone book.
        /// </summary>
        /// <param name="lpszPhonebook"></param>
        /// <param name="lpszEntry"></param>
        /// <returns></returns>
        [DllImport("coredll", SetLastError = true)]
        internal static extern int RasDeleteEntry(
            string lpszPhonebook,
            string lpszEntry);

        /// <summary>
        /// The RasEnumEntries function enumerates all RAS phone book entries.
        /// </summary>
        /// <param name="Reserved"></param>
        /// <param name="lpszPhoneBookPath"></param>
        /// <param name="lprasentryname"></param>
        /// <param name="lpcb"></param>
        /// <param name="lpcEntries"></param>
        /// <returns></returns>
        [DllImport("coredll", SetLastError = true)]
        internal static extern int RasEnumEntries(
            string Reserved,
            string lpszPhoneBookPath,
            IntPtr lprasentryname,
            ref int lpcb,
            out int lpcEntries);

        /// <summary>
        /// Record filled by RasEnumEntries; the record size must be written into the first record's
        /// dwSize before the call, as Entries does.
        /// </summary>
        internal struct RASENTRYNAME
        {
            public int dwSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RASConstants.RAS_MaxEntryName + 1)]
            public string szEntryName;
        }

        #region Methods

        /// <summary>
        /// Allocates room for 20 RASCONN records, writes the record size into the first one and
        /// reads back as many records as the call reports in conn. Record i sits at p plus i times
        /// the record size, e.g. the third at p + 2 * SizeOf(RASCONN). The unmanaged block is freed
        /// before the array is returned.
        /// </summary>
        public static RasConnection[] Connections
        {
            get
            {
                // cb holds twenty records' worth of bytes and is handed to the call by reference
                // as the buffer size.
                int cb = 20 * Marshal.SizeOf(typeof(RASCONN));
                IntPtr p = Marshal.AllocHGlobal(cb);

                // IMPORTANT: You must set the dwSize parameter in a RasConn struct
                // before marhalling a pointer to that structure to the call to
                // RasEnumConnections. 
                Marshal.WriteInt32(p, Marshal.SizeOf(typeof(RASCONN)));

                int conn;
                int result = RasEnumConnections(p, ref cb, out conn);

                RasConnection[] l = new RasConnection[conn];
                for (int i = 0; i < conn; i++)
                {
                    RASCONN c = (RASCONN)Marshal.PtrToStructure((IntPtr)(p.ToInt32()
                        + Marshal.SizeOf(typeof(RASCONN)) * i), typeof(RASCONN));
                    l[i] = new RasConnection(c.hrasconn, c.szEntryName);
                }
                Marshal.FreeHGlobal(p);
                return l;
            }
        }

        /// <summary>
        /// Hangs up only connections whose entry name is exactly "Cloud Service", the entry
        /// VerifyEntry creates; returns true in every case, including when nothing matched.
        /// </summary>
        public static bool HangUpJobClockNET()
        {
            foreach (RasConnection c in Connections)
            {
                if ( c.Name == "Cloud Service" )
                    c.HangUp();
            }
            return true;
        }
        /// <summary>
        /// Hangs up every active connection regardless of entry name and always returns true.
        /// </summary>
        public static bool HangUpAll()
        {
            foreach (RasConnection c in Connections)
            {
                c.HangUp();
            }
            return true;
        }

        /// <summary>
        /// When AppSettings has a dial-up prefix, it comes first and is separated from the number
        /// by a comma, e.g. a prefix of 9 produces "9," followed by the number; an empty but
        /// non-null prefix still yields a leading comma.
        /// </summary>
        private static string GetPhoneNumber()
        {
            if (AppSettings.Instance.DialupPrefix != null)
                return string.Format("{0},1-800-555-0100", AppSettings.Instance.DialupPrefix);
            else
                return "1-800-555-0100";
        }

        /// <summary>
        /// Starts with a buffer for one RASENTRYNAME with its size written in. If RasEnumEntries
        /// returns 603, the block is resized to the byte count the call left in cb and the call is
        /// repeated. count then sets how many names are copied, each read at p plus i times the
        /// record size.
        /// </summary>
        public static string[] Entries
        {
            get
            {
                int count;
                int cb = Marshal.SizeOf(typeof(RASENTRYNAME));
                IntPtr p = Marshal.AllocHGlobal(cb);
                Marshal.WriteInt32(p, cb);
                
                // Both the reserved argument and the phone book path are passed as null.
                int errorCode = RasEnumEntries(null, null, p, ref cb, out count);
                if (errorCode == 603)
                {
                    // ReAllocHGlobal may move the block, so p is reassigned and the record size is
                    // written again at the new start before the second call.
                    p = Marshal.ReAllocHGlobal(p, (IntPtr)cb);
                    Marshal.WriteInt32(p, Marshal.SizeOf(typeof(RASENTRYNAME)));
                    errorCode = RasEnumEntries(null, null, p, ref cb, out count);
                }
                string[] l = new string[count];
                for (int i = 0; i < count; i++)
                {
                    IntPtr current = (IntPtr)(p.ToInt32()
                        + Marshal.SizeOf(typeof(RASENTRYNAME)) * i);
                    RASENTRYNAME e = (RASENTRYNAME)Marshal.PtrToStructure(
                        current, typeof(RASENTRYNAME));
                    l[i] = e.szEntryName;
                }
                Marshal.FreeHGlobal(p);
                return l;
            }
        }
        /// <summary>
        /// Dials the named entry with the given credentials, overriding the phone number with
        /// GetPhoneNumber and sending an empty callback number. The HTTP step and status query run
        /// whatever RasDial returned; only the RasDial result decides between returning the
        /// connection and hanging up.
        /// </summary>
        public static RasConnection Dial(string name, string username, string password, string domain)
        {
            IntPtr d = IntPtr.Zero;

            RASDIALPARAMS s = new RASDIALPARAMS();
            s.dwSize = Marshal.SizeOf(s);
            s.szEntryName = name;
            s.szUserName = username;
            s.szPassword = password;
            s.szDomain = domain;
            s.szPhoneNumber = GetPhoneNumber();
            s.szCallbackNumber = "";

            // Try to dial
            int result = RasDial(IntPtr.Zero, null, ref s, 0, IntPtr.Zero, out d);

            // Open internet connection
            const int INTERNET_OPEN_TYPE_PROXY = 1;
            IntPtr hinet = InternetOpen("JC.NET", INTERNET_OPEN_TYPE_PROXY, null,
                null, 0);
            
            // The connect, request and read steps run only when InternetOpen returns a handle
            // other than 6; otherwise an error is logged and the method goes straight to the
            // status query.
            if (hinet != (IntPtr)6)
            {
                const int INTERNET_SERVICE_HTTP = 3;
                IntPtr hConnect = InternetConnect(
                    hinet,                    // resource obtained with a
                                             //   previous call to InternetOpen
                    "nosleep.example",   // name of site
                    80,            // use default port
                    null,            // user name (null if not required)
                    null,             // password (null if not required)
                    INTERNET_SERVICE_HTTP,   // service type
                    0,               // interal flags, not used here
                    0);              // user-defined context for call backs,
                                         //   not used here
                IntPtr hRequest = (IntPtr)0;

                // Open HTTP  request
                hRequest = HttpOpenRequest(
                    hConnect,        // HTTP session handle returned by InternetConnect()
                    null,          // GET
                    "",         // object name, blank = default object
                    null,          // version string, defaults to HTTP/1.1
                    null,          // referrer URL string (null if no referrer used)
                    null,          // accepttypes: list of media types accepted, (null if no accepted types used)
                    0,               // flags associated with operation
                    0);              // user-defined context

                HttpSendRequest(  // most important step: send the request!
                    hRequest,
                    null,          // headers (null if not provided)
                    0,               // length of headers
                    IntPtr.Zero,   // optional data to POST to server
                    0);              // length of optional data

                // Retrieve first block of data into buffer
                int iBytesRead = 0;
                string dwData = "                                                                                                    ";
                InternetReadFile(hRequest, ref dwData, 100, ref iBytesRead);

                InternetCloseHandle(hinet);
            }
            else
            {
                LogFile.Instance.AddError("Internet open failed");
            }

            RASCONNSTATUS info = new RASCONNSTATUS();
            info.dwSize = Marshal.SizeOf(typeof(RASCONNSTATUS));
            uint retResult = RasGetConnectStatus(d, ref info);
            
            // A RasConnection is built around handle d whichever way RasDial went, so a failed
            // dial can still be hung up through it before null is returned.
            RasConnection conn = new RasConnection(d, name);
            if (result == 0)
            {
                return conn;
            }
            else
            {
                // Hang up the connection.
                conn.HangUp();
                return null;
            }
        }
        #endregion Methods

        /// <summary>
        /// Removes the named phone book entry, logging a nonzero result without stopping. It then
        /// deletes the "Cloud Service" subtree under Connection Manager's connections key, whatever
        /// entry name was passed. A missing parent key is skipped, and any registry exception is
        /// logged and swallowed.
        /// </summary>
        public static void DeleteEntry(string entry)
        {
            int e = RasDeleteEntry(null, entry);
            if ( e != 0 )
            {
                LogFile.Instance.AddError("RasDeleteEntry failed");
            }
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Comm\ConnMgr\Providers\{7C4B7A38-5FF7-4bc1-80F6-5DA7870BB1AA}\Connections", true) )
                {
                    if ( key != null )
                    {
                        key.DeleteSubKeyTree("Cloud Service");
                    }
                }
            }
            catch ( Exception x )
            {
                LogFile.Instance.AddException(x);
            }
        }
        /// <summary>
        /// Creates or overwrites the "Cloud Service" phone book entry as a modem entry on the given
        /// device that dials GetPhoneNumber. If that fails, the error is logged and shown in a
        /// message box, but processing continues. If storing the dial-up username and password from
        /// AppSettings fails, a Win32Exception with the error code is thrown. Last, the entry is
        /// registered with Connection Manager through values under its registry key.
        /// </summary>
        public static void VerifyEntry(string deviceName)
        {
            RASENTRY e = new RASENTRY();
            // dwSize is the marshalled size of the struct defined above, and the same size is
            // passed as dwEntryInfoSize to RasSetEntryProperties.
            e.dwSize = Marshal.SizeOf(e);
            e.szDeviceName = deviceName;
            e.szDeviceType = "modem";
            e.dwType = 1;
            e.dwfNetProtocols = 4;
            e.dwFramingProtocol = 1;
            e.szLocalPhoneNumber = GetPhoneNumber();
            int errorCode = RasSetEntryProperties(null, "Cloud Service", ref e, Marshal.SizeOf(typeof(RASENTRY)), IntPtr.Zero, 0);
            if (errorCode != 0)
            {
                LogFile.Instance.AddError("RasSetEntryProperties failed");
                MessageBox.Show("err: RasSetEntryProperties: " + errorCode);
            }

            RASDIALPARAMS d = new RASDIALPARAMS();
            d.dwSize = Marshal.SizeOf(d);
            d.szEntryName = "Cloud Service";
            d.szDomain = "";
            d.szUserName = AppSettings.Instance.DialupUsername;
            d.szPassword = AppSettings.Instance.DialupPassword;
            errorCode = RasSetEntryDialParams(null, ref d, false);
            if (errorCode != 0)
            {
                LogFile.Instance.AddError("RasSetEntryDialParams failed");
                throw new Win32Exception(errorCode, "RasSetEntryDialParams");
            }

            const string key = @"HKEY_LOCAL_MACHINE\Comm\ConnMgr\Providers\{7C4B7A38-5FF7-4bc1-80F6-5DA7870BB1AA}\Connections\Cloud Service";
            short _entryType = 0; //only accept dialups
            short _requirePw = 1;
            // RequirePw and Enabled are both written from _requirePw, so both become 1; EntryType
            // becomes 0.
            Registry.SetValue(key, "RequirePw", (int)_requirePw);
            Registry.SetValue(key, "Enabled", (int)_requirePw);
            Registry.SetValue(key, "EntryType", (int)_entryType);
            // A new ConnectionGUID, wrapped in braces, is written on every call, so each
            // verification replaces the previous identifier.
            Guid guid = CeGuid.NewGuid();
            Registry.SetValue(key, "ConnectionGUID", "{" + guid + "}");
            Registry.SetValue(key, "DestId", "{ADB0B001-10B5-3F39-27C6-9742E785FCD4}");
        }

        /// <summary>
        /// Same pattern as Connections: room for 20 RASDEVINFO records and the record size written
        /// into the first one. Then conn records are copied out by offset as RasDevice type and
        /// name pairs, and the block is freed.
        /// </summary>
        public static RasDevice[] Devices
        {
            get
            {
                int cb = 20 * Marshal.SizeOf(typeof(RASDEVINFO));
                IntPtr p = Marshal.AllocHGlobal(cb);
                
                // IMPORTANT: You must set the dwSize parameter in a RasDevInfo struct
                // before marhalling a pointer to that structure to the call to
                // RasEnumDevices. 
                Marshal.WriteInt32(p, Marshal.SizeOf(typeof(RASDEVINFO)));
                int conn;
                int result = RasEnumDevices(p, ref cb, out conn);

                RasDevice[] l = new RasDevice[conn];
                for (int i = 0; i < conn; i++)
                {
                    RASDEVINFO c = (RASDEVINFO)Marshal.PtrToStructure((IntPtr)(p.ToInt32()
                        + i * Marshal.SizeOf(typeof(RASDEVINFO))), typeof(RASDEVINFO));
                    l[i] = new RasDevice(c.szDeviceType, c.szDeviceName);
                }
                Marshal.FreeHGlobal(p);
                return l;
            }
        }
    }
}
