using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace garsaTra.Common
{
    /// <summary>
    /// Static names and paths shared by the applications; the instance constructor does nothing.
    /// </summary>
    public class SystemSettings
    {
        public SystemSettings()
        {
        }

        public static string JobClockNETApplicationsURL
        {
            get
            {
                // Null when the "applications" appSetting is missing.
                return ConfigurationManager.AppSettings["applications"];
            }
        }

        /// <summary>
        /// Read once when the type is first used; the setter overrides it for the rest of the
        /// process.
        /// </summary>
        private static string _fogBugzURL = ConfigurationManager.AppSettings["fogbugz"];
        /// <summary>
        /// Base address of the issue tracker that IssueReporting.FogBugz.API talks to (appSetting "fogbugz").
        /// </summary>
        public static string FogBugzURL
        {
            get
            {
                return _fogBugzURL;
            }
            set
            {
                _fogBugzURL = value;
            }
        }

        // These names used by Mantis
        private static string _applicationName = string.Empty;
        public static string ApplicationName
        {
            get
            {
                return _applicationName;
            }
            set
            {
                // A null value throws on Trim.
                _applicationName = value.Trim();
            }
        }

        private static string _systemApplicationName = string.Empty;
        public static string SystemApplicationName
        {
            get
            {
                string sys = _systemApplicationName.Trim();
                // An empty value falls back to ApplicationName, so both names feed the data paths
                // below.
                if (_systemApplicationName.Length == 0)
                {
                    sys = _applicationName;
                }
                return sys;
            }
            set
            {
                _systemApplicationName = value.Trim();
            }
        }

        // Uses SpecialFolder.LocalApplicationData instead of environment
        // variable access, which may be restricted by policy settings
        private static string UserAppData
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }

        }

        /// <summary>
        /// This is the root path for ALL Applications
        /// </summary>
        public static string CommonAppData
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
        }

        /// <summary>
        /// This is the root path for this System (Mantis, Stack)
        /// </summary>
        public static string CommonPath
        {
            get
            {
                return Path.Combine(CommonAppData, "MitaTo");
            }
        }

        /// <summary>
        /// This is the root path for this System (Mantis, Stack)
        /// </summary>
        public static string UserPath
        {
            get
            {
                return Path.Combine(UserAppData, "MitaTo");
            }
        }

        /// <summary>
        /// Get Application Data Path (Not Common)
        /// </summary>
        public static string UserDataPath
        {
            get
            {
                // Uses SystemApplicationName at call time. If both names are empty, this is
                // UserPath itself.
                return Path.Combine(UserPath, SystemApplicationName);
            }
        }

        /// <summary>
        ///  Method for getting path to a specific applications
        ///  Data Path.  Used by (Mantis, Stack)
        /// </summary>
        public static string ApplicationDataPath
        {
            get
            {
                return Path.Combine(CommonPath, SystemApplicationName);
            }
        }

        // Stack Reports are kept in their own location.
        public static string ReportDataPath
        {
            get
            {
                // Equals ApplicationDataPath with "Reports" appended.
                return Path.Combine(Path.Combine(CommonPath, SystemApplicationName), "Reports");
            }
        }
        

        /// <summary>
        /// Create a user data path if it doesn't exist.
        /// </summary>
        public static void CreateUserDataPath()
        {
            // CreateDirectory also creates any missing parent folders, such as the "MitaTo" root.
            if (!(System.IO.Directory.Exists(UserDataPath)))
            {
                System.IO.Directory.CreateDirectory(UserDataPath);
            }
        }

        /// <summary>
        /// Create a application data path if it doesn't exist.
        /// </summary>
        public static void CreateApplicationDataPath()
        {
            if (!(System.IO.Directory.Exists(ApplicationDataPath)))
            {
                System.IO.Directory.CreateDirectory(ApplicationDataPath);
            }
        }

        /// <summary>
        /// Create report path
        /// </summary>
        public static void CreateReportDataPath()
        {
            if (!(System.IO.Directory.Exists(ReportDataPath)))
            {
                System.IO.Directory.CreateDirectory(ReportDataPath);
            }
        }

        /// <summary>
        /// Path of a user settings file in UserDataPath; a missing file is first copied there from
        /// the defaults embedded in garsaTra.Resources.
        /// </summary>
        public static string CheckForUserFile(string fileName)
        {
            // Must run before the path is handed out. The path is returned whatever this call did.
            garsaTra.Resources.Initialize.WriteXML(UserDataPath, fileName);
            return Path.Combine(UserDataPath, fileName);
        }

        // This is the application name for serial mapping
        private static string _serialAppName = string.Empty;
        public static string SerialApplicationName
        {
            get
            {
                return _serialAppName;
            }
            set
            {
                // Stored untrimmed, unlike the other names.
                _serialAppName = value;
            }
        }
    }
}
