using System;
using MitaTo.DependencyResolution;
using MitaTo.SaaS.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Threading;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Static settings shared by the whole process; Application and ConnectionType pick where every
    /// setting below is read from and written to.
    /// </summary>
    public class Connections : IDbConnectionAdapter
    {
        static string _Application = string.Empty;
        public static string Application
        {
            get { return _Application; }
            set { _Application = value; }
        }

        static string _CurrentConnection = string.Empty;
        static string _currentEFConnection = string.Empty;

        /// <summary>
        /// Version and LowestVersion are separate fields so the oldest accepted version can differ
        /// from the running one.
        /// </summary>
        static string _Version = "3.0.731";

        public static string Version => _Version.Trim();
        static string _lowestVersion = "3.0.731";
        static string _xsdVersion = "100";
        public static string MaxXSDVersion => _xsdVersion;
        static string _connectionApp = string.Empty;

        public static string ConnectionApp
        {
            get { return _connectionApp; }
            set { _connectionApp = value.Trim(); }
        }
        public static string LowestVersion => _lowestVersion.Trim();
        static ConnectionType _connectionType = ConnectionType.Registry;
        public static ConnectionType ConnectionType
        {
            get { return _connectionType; }
            set { _connectionType = value; }
        }

        /// <summary>
        /// This sets the ConnectionApp based on the the HKEY_LOCAL_MACHINE\SOFTWARE\MitaTo
        /// </summary>
        /// <returns></returns>
        public static string GetConnectionAppFromRegistry()
        {
            // The registry value defaults to "TimeSummit" when missing; the setter trims it before
            // storing.
            ConnectionApp = (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\MitaTo", "ConnectionApp", "TimeSummit") ?? "TimeSummit").ToString();
            return ConnectionApp;
        }

        /// <summary>
        /// Returns Current Database Connection as SQL Connection String
        /// </summary>
        public static string CurrentConnection => IoC.Get<IDbConnectionAdapter>().GetConnectionString();

        /// <summary>
        /// Returns Current Database Connection as SQL Connection String
        /// </summary>
        public static string ApplicationsConnection
        {
            get
            {
                // Built lazily and cached; after changing Server, Database or the credentials,
                // call ResetCurrentConnection or the cached string stays in use.
                if (_CurrentConnection.Length == 0)
                {
                    _CurrentConnection = DefaultConnection;
                }

                // A cached string with an empty database name is rebuilt from the current settings
                // rather than returned.
                if (_CurrentConnection.ToUpper().IndexOf("DATABASE=;", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    _CurrentConnection = DefaultConnection;
                }

                return _CurrentConnection;
            }

            set { _CurrentConnection = value; }
        }

        /// <summary>
        /// Returns Current Database Connection as SQL Connection String with MARS for Entity framework
        /// </summary>
        public static string CurrentEntityFrameworkConnection
        {
            get
            {
                // Built from CurrentConnection (the IoC adapter), not from ApplicationsConnection,
                // and rebuilt on every get.
                _currentEFConnection = $"{CurrentConnection};multipleactiveresultsets=True;";
                return _currentEFConnection;
            }
        }

        /// <summary>
        /// Resets CurrentConnection to the default by Application Name
        /// </summary>
        public static void ResetCurrentConnection()
        {
            _CurrentConnection = DefaultConnection;
        }

        /// <summary>
        /// Sets the extra Application 
        /// </summary>
        /// <param name="appName"></param>
        public static void SetApplication(string appName, string baseAppName)
        {
            // Tries the specific application key first and falls back to baseAppName when that key
            // has no Server value, so reads and writes then target the base application.
            Application = appName;

            if (ReadValue("Server", string.Empty).Trim().Length == 0)
            {
                Application = baseAppName;
            }

            // Must follow the Application change so the cached string is rebuilt from the newly
            // chosen settings.
            ResetCurrentConnection();
        }

        /// <summary>
        /// Gets the Default Connection
        /// </summary>
        static string DefaultConnection
        {
            get
            {
                var _Connection = string.Empty;

                try
                {
                    // An empty application name falls back to "garsaTra"; this writes the backing
                    // field, so ConnectionApp keeps that value afterwards.
                    if (_connectionApp.Length == 0)
                    {
                        _connectionApp = "garsaTra";
                    }

                    // Integrated defaults to false, so SQL login credentials are normally embedded
                    // in the string.
                    if (!Integrated)
                    {
                        // Connection Timeout=60 is matched literally by ValidConnection, which
                        // replaces it with the caller's timeout.
                        _Connection = $"Server={Server};Database={Database};UID={UID};PWD={Password};Application Name={_connectionApp};Connection Timeout=60";
                    }
                    else
                    {
                        _Connection = $"Server={Server};Database={Database};Application Name={_connectionApp};Trusted_Connection=true;Connection Timeout=60";
                    }
                }
                catch
                {
                    // Any read failure yields an empty string, which callers treat as "not built
                    // yet".
                    _Connection = string.Empty;
                }


                return _Connection;
            }
        }

        /// <summary>
        /// Checks if active connection is pointed at a network server
        /// </summary>
        /// <returns></returns>
        public static bool IsNetworkServer()
        {
            bool _isNetwork = false;
            // Only the machine part before any "\" is compared; for example "(local)\MitaTo"
            // becomes "(LOCAL)" and counts as local.
            string _Name = Server.ToUpper();

            if (_Name.IndexOf("\\") != -1)
            {
                _Name = _Name.Substring(0, _Name.IndexOf("\\"));
            }

            // Anything other than ".", "(local)" or this machine's name counts as remote,
            // including IP addresses and "localhost".
            if (_Name != "."
                && _Name != "(LOCAL)"
                && _Name != Environment.MachineName.ToUpper())
                _isNetwork = true;

            return _isNetwork;
        }

        /// <summary>
        /// Reads Connection Information from the registry.
        /// </summary>
        /// <returns>Window Registry Entry</returns>
        private static string ReadValue(string name, string defaultValue)
        {
            string _Value = defaultValue;

            try
            {
                // Any other ConnectionType leaves the default value in place.
                switch (_connectionType)
                {
                    case ConnectionType.Registry:
                        RegistryKey _Key = GetRegistryWhereDbSettingsAreStored();

                        if (_Key != null)
                            _Value = _Key.GetValue(name, defaultValue).ToString();
                        break;
                    case ConnectionType.XML:
                        _Value = ConnectionsXML.ReadValue(_Application, name, defaultValue);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Warning($"Registry Read Value Error: {ex.Message}");
            }

            return _Value;
        }

        public static bool IsTimeSummitConnectConnection { get; set; }

        private static RegistryKey GetRegistryWhereDbSettingsAreStored()
        {
            // The UseHKEYCurrentUser switch is always read from HKLM, even when the settings
            // themselves live under HKCU.
            return UseCurrentUserKey()
                ? Registry.CurrentUser.OpenSubKey(RegistrySubKeyPath)
                : Registry.LocalMachine.OpenSubKey(RegistrySubKeyPath);
        }

        private static bool UseCurrentUserKey()
        {
            RegistryKey UseHKEYCurrentUser =
                Registry.LocalMachine.OpenSubKey($@"Software\MitaTo\{_Application}\Database Settings");

            return UseHKEYCurrentUser != null && Convert.ToBoolean(UseHKEYCurrentUser.GetValue("UseHKEYCurrentUser", false));
        }

        public static string RegistrySubKeyPath => $@"Software\MitaTo\{_Application}\Database Settings";

        /// <summary>
        /// Writes Connection Information into the Registry
        /// </summary>
        /// <param name="name">Name of Value to be written</param>
        /// <param name="value">Value to be written</param>
        private static void WriteValue(string name, string value)
        {
            switch (_connectionType)
            {
                case ConnectionType.Registry:
                    // Used only as a mirror path; the main write still goes to RegistrySubKeyPath.
                    string sixtyFourBitRegsitryPath = $@"Software\Wow6432Node\MitaTo\{_Application}\Database Settings";

                    if (UseCurrentUserKey())
                    {
                        WriteOnCurrentUserRegistry(name, value, sixtyFourBitRegsitryPath);
                    }
                    else
                    {
                        WriteOnLocaMachineRegistry(name, value, sixtyFourBitRegsitryPath);
                    }
                    break;
                case ConnectionType.XML:
                    ConnectionsXML.WriteValue(_Application, name, value);
                    break;
            }
        }

        private static void WriteOnLocaMachineRegistry(string name, string value, string sixtyFourBitRegistryPath)
        {
            Registry.LocalMachine.CreateSubKey(RegistrySubKeyPath).SetValue(name.Trim(), value.Trim());

            // In a 64-bit process the native and the Wow6432Node views are separate, so the value
            // is mirrored there, letting 32-bit readers see it too.
            if (IntPtr.Size == 8 && Registry.LocalMachine.OpenSubKey(@"Software\Wow6432Node") != null)
            {
                Registry.LocalMachine.CreateSubKey(sixtyFourBitRegistryPath).SetValue(name.Trim(), value.Trim());
            }
        }

        private static void WriteOnCurrentUserRegistry(string name, string value, string sixtyFourBitRegsitryPath)
        {
            Registry.CurrentUser.CreateSubKey(RegistrySubKeyPath).SetValue(name.Trim(), value.Trim());

            if (IntPtr.Size == 8 && Registry.CurrentUser.OpenSubKey(@"Software\Wow6432Node") != null)
            {
                Registry.CurrentUser.CreateSubKey(sixtyFourBitRegsitryPath).SetValue(name.Trim(), value.Trim());
            }
        }

        /// <summary>
        /// Saves Changes to the Database settings
        /// </summary>
        public static void Save()
        {
            // Registry writes take effect immediately, so only XML needs an explicit save; the
            // cached string is reset so the saved values are used.
            switch (_connectionType)
            {
                case ConnectionType.XML:
                    ConnectionsXML.Save(_Application);
                    ResetCurrentConnection();
                    break;
            }
        }

        /// <summary>
        /// Reloads Changes to the Database settings
        /// </summary>
        public static void Reload()
        {
            switch (_connectionType)
            {
                case ConnectionType.XML:
                    ConnectionsXML.Reload(_Application);
                    ResetCurrentConnection();
                    break;
            }
        }

        /// <summary>
        /// Server Name Where Database is Located (Server\Instance).
        /// Default is {(local)\MitaTo}
        /// </summary>
        public static string Server
        {
            // Each property get goes to the store again; nothing is cached here.
            get { return ReadValue("Server", @"(local)\MitaTo"); }
            set { WriteValue("Server", value); }
        }

        /// <summary>
        /// SQL Server LogIn Name.
        /// Default is the Application name
        /// </summary>
        public static string UID
        {
            get { return ReadValue("UID", Application); }
            set { WriteValue("UID", value); }
        }

        /// <summary>
        /// SQL Server LogIn Password.
        /// </summary>
        public static string Password
        {
            get { return ReadValue("Password", "<default-password>"); }
            set { WriteValue("Password", value); }
        }

        /// <summary>
        /// Name of the Database to connect to (It Instance Name)
        /// Default is {garsaTra}
        /// </summary>
        public static string Database
        {
            get { return ReadValue("Database", "garsaTra"); }
            set { WriteValue("Database", value); }
        }

        /// <summary>
        /// Indicates if the connection is using a Windows integrated (trusted connection).
        /// This should ALWAYS be FALSE.
        /// </summary>
        public static bool Integrated
        {
            get
            {
                string _value = ReadValue("Integrated", "False");

                // An empty stored value is treated as false; any other non-boolean text makes
                // Convert.ToBoolean throw.
                if (_value.Length == 0)
                {
                    _value = "False";
                }

                return Convert.ToBoolean(_value);
            }

            set { WriteValue("Integrated", value.ToString()); }
        }

        /// <summary>
        /// Checks to see if the SQL Server is RUNNING!
        /// </summary>
        public static void StartSQLService()
        {
            try
            {
                // Only a local instance can be checked and started; for a remote server a warning
                // is logged instead.
                if (!IsNetworkServer())
                {
                    if (!IsServiceRunning())
                    {
                        // The helper is looked for in the current working directory, not the
                        // assembly folder.
                        string SQLServiceExe = Path.Combine(Environment.CurrentDirectory, "StartSQLService.exe");

                        if (File.Exists(SQLServiceExe))
                        {
                            using (Process p = new Process { StartInfo = { FileName = SQLServiceExe } })
                            {
                                p.Start();
                                p.WaitForExit();

                                // Gives the service time to accept connections after the helper
                                // exits.
                                Thread.Sleep(2000);
                            }
                        }
                        else
                        {
                            Log.Error("Unable to locate StartSQLService.exe");
                        }
                    }
                }
                else
                {
                    Log.Warning("Network SQL Server, {0}, Can't Check Status", Server);
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("CheckSQLService:  {0}", ex.Message));
            }
        }

        /// <summary>
        /// Checks if Database Service is Running
        /// </summary>
        /// <returns>True is services is running</returns>
        public static bool IsServiceRunning()
        {
            // Defaults to true, so a lookup failure (for example no such service) reports the
            // service as running and no start is attempted.
            bool _running = true;
            string _Server = Server;
            string _serverName = "MSSQLSERVER";

            try
            {
                if (_Server.IndexOf("\\") != -1)
                {
                    // A named instance maps to its service name; for example "(local)\MitaTo"
                    // becomes "MSSQL$MitaTo", and with no "\" the default MSSQLSERVER is used.
                    _serverName = "MSSQL$" + _Server.Substring(_Server.LastIndexOf("\\") + 1);
                }

                using (ServiceController _Service = new ServiceController(_serverName))
                {
                    if (_Service != null)
                    {
                        if (_Service.Status != ServiceControllerStatus.Running)
                        {
                            _running = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("IsServiceRunning: {0}", ex.Message));
            }

            return _running;
        }

        /// <summary>
        /// Used to verify if a Database connection can be created
        /// </summary>
        /// <returns>Boolean; True=Connected, False=Not </returns>
        public static bool ValidConnection(int TimeOut, out Exception ConnectionException)
        {
            bool _isValid = true;
            ConnectionException = null;

            try
            {
                // Swaps the fixed 60-second timeout for the caller's; if the string has no
                // "Timeout=60" the original timeout applies.
                using (SqlConnection _Connection = new SqlConnection(CurrentConnection.Replace("Timeout=60", $"Timeout={TimeOut}")))
                {
                    _Connection.Open();
                    using (SqlCommand _Command = new SqlCommand("SELECT @@SERVERNAME", _Connection))
                    {
                        // Treats a non-empty server name as success; all failures are returned
                        // through ConnectionException instead of thrown.
                        _isValid = ((string)_Command.ExecuteScalar()).Length > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                ConnectionException = ex;
                _isValid = false;
            }

            return _isValid;
        }
        public static bool ValidConnection(int TimeOut)
        {
            Exception ex = null;

            return ValidConnection(TimeOut, out ex);
        }

        /// <summary>
        /// Instance implementation behind CurrentConnection, sharing the same static cache as
        /// ApplicationsConnection.
        /// </summary>
        public string GetConnectionString()
        {
            if (_CurrentConnection.Length == 0)
            {
                _CurrentConnection = DefaultConnection;
            }

            //Got this error during a t-shoot call that we couldn't figure out.  
            //Adding code just in case...
            if (_CurrentConnection.ToUpper().IndexOf("DATABASE=;") != -1)
            {
                _CurrentConnection = DefaultConnection;
            }

            return _CurrentConnection;
        }
    }
}
