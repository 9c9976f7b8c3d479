using System;
using System.Diagnostics;
using System.IO;
using garsaTra.Logging;
using Microsoft.Win32;

namespace garsaTra.Common
{
    /// <summary>
    /// StartProcess is used to try starting a given process.
    /// </summary>
    public class StartProcess
    {
        #region Start

        /// <summary>
        /// Start a process if it is not already running.
        /// </summary>
        /// <param name="path">Full path to the file to start</param>
        /// <param name="exeName">Executable name</param>
        /// <param name="processName">Process name, usually the same as the exeName without the .exe</param>
        /// <returns>StartProcessStatus</returns>
        public static StartProcessStatus Start(string path, string exeName, string processName)
        {
            StartProcessStatus status = StartProcessStatus.FailedToStart;

            // Every call lists all running processes to the verbose log, even when the target is
            // found right away.
            Process[] pList = Process.GetProcesses();
            foreach (Process p in pList)
            {
                Log.Verbose("Running Processes Name: {0}", p.ProcessName);
            }

            //see if the process is already running
            Process[] processList = Process.GetProcessesByName(processName);

            if (processList != null && processList.Length > 0)
            {
                status = StartProcessStatus.AlreadyRunning;
            }
            else
            {
                try
                {
                    // Any start failure, such as a missing file, is logged and reported as
                    // FailedToStart rather than thrown.
                    Process.Start(Path.Combine(path, exeName));

                    status = StartProcessStatus.Started;
                }
                catch (System.Exception ex)
                {

                    Log.Warning("Failed to start process: {0}, error: {1}", processName, ex.Message);
                    status = StartProcessStatus.FailedToStart;
                }
            }
            Log.Information("Process Start Result: {0} {1}", processName, status);
            return status;
        }

        /// <summary>
        /// Find the given process path in the registry and try to start the process. 
        /// </summary>
        /// <param name="regKey">Key in the registry which has the path to start the process</param>
        /// <param name="regName">Name of the process</param>
        /// <param name="exeName">Executable name</param>
        /// <param name="processName">Process name, usually the same as the exeName without the .exe</param>
        /// <returns></returns>
        public static StartProcessStatus Start(string regKey, string regName, string exeName, string processName)
        {
            string file = string.Empty;
            try
            {
                // The hive test ignores case and matches anywhere in regKey. Any key without
                // HKEY_CURRENT_USER is read from the local machine hive.
                if (regKey.ToUpper().IndexOf("HKEY_CURRENT_USER") > -1)
                {
                    // A missing key (OpenSubKey returns null) or a missing value (GetValue returns
                    // null) throws NullReferenceException. That is caught below, leaving file
                    // empty.
                    file = Registry.CurrentUser.OpenSubKey(regKey.ToUpper().Replace(@"HKEY_CURRENT_USER\", "")).GetValue(regName).ToString();
                }
                else
                {
                    file = Registry.LocalMachine.OpenSubKey(regKey.ToUpper().Replace(@"HKEY_LOCAL_MACHINE\", "")).GetValue(regName).ToString();
                }
            }
            catch (NullReferenceException)
            {
                //can ignore this as it's the fist time you are looking for the application
            }

            // Other registry errors, such as access denied, are not caught and reach the caller.
            StartProcessStatus ret = StartProcessStatus.NotFound;

            if (file.Length > 0)
            {
                ret = Start(file, exeName, processName);
            }
            else
            {
                Log.Information("Process Not Installed: {0}", processName);
            }
            return ret;
        }

        /// <summary>
        /// Start Hotsync
        /// </summary>
        public static StartProcessStatus StartHotSync()
        {
            StartProcessStatus retval = StartProcessStatus.NotFound;

            retval = Start(@"HKEY_CURRENT_USER\Software\U.S. Robotics\Pilot Desktop\Core", "Path", "HotSync.exe", "HotSync");

            // Only NotFound falls through to the local machine key. AlreadyRunning and
            // FailedToStart from the user key are returned as they are.
            if (retval == StartProcessStatus.NotFound)
            {
                retval = Start(@"HKEY_LOCAL_MACHINE\Software\U.S. Robotics\Pilot Desktop\Core", "Path", "HotSync.exe", "HotSync");
            }

            return retval;
        }

        /// <summary>
        /// Start the product center
        /// </summary>
        /// <param name="args">Any command line arguments used to start product center, i.e. "install activesync"</param>
        /// <returns></returns>
        public static bool StartProductCenter(string args)
        {
            // The path is resolved against the current working directory, not the executable's
            // folder.
            string exe = Path.Combine(Environment.CurrentDirectory, "ProductCenter\\ProductCenter.exe");

            bool found = File.Exists(exe);

            Log.Information(exe);
            Log.Information(args);

            try
            {
                if (found)
                {
                    Process.Start(exe, args);
                }
                else
                {
                    Log.Error("Unable to located product center: {0}", false, exe);
                }
            }
            catch (Exception ex)
            {
                Log.Error("StartProductCenter: {0}, {1}", false, args, ex.Message);
            }


            // The result reports only whether the file existed. A start that throws still returns
            // true.
            return found;
        }

        /// <summary>
        /// Start the Sync Center
        /// </summary>
        /// <returns></returns>
        public static StartProcessStatus StartSyncCenter()
        {
            // Resolved against the current working directory.
            return Start(Path.Combine(Environment.CurrentDirectory, "SyncCenter"), "SyncCenter.exe", "SyncCenter");
        }

        #endregion
    }
}
