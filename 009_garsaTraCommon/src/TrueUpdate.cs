/*
 * Launches an external updater, either to ask whether an update exists or to hand over to an
 * install. The shorter Update overloads default showUpdateDialog to true and subFolder and appPath
 * to empty, and all of them call the seven-parameter version. In check mode the call blocks until
 * the updater exits and reports its exit code. In install mode it starts the updater, optionally
 * tells the user the application will close, and returns false without waiting.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using garsaTra.Logging;

namespace garsaTra.Common
{
    /// <summary>
    /// Runs the external updater to check for or install updates.
    /// </summary>
    public static class TrueUpdate
    {
        public static bool Update(bool CheckOnly, string UpdaterPath, string UpdaterName, string ApplicationName)
        {
            return Update(CheckOnly, UpdaterPath, UpdaterName, ApplicationName, true, string.Empty, string.Empty);
        }

        public static bool Update(bool CheckOnly, string UpdaterPath, string UpdaterName, string ApplicationName, bool showUpdateDialog)
        {
            return Update(CheckOnly, UpdaterPath, UpdaterName, ApplicationName, showUpdateDialog, string.Empty, string.Empty);
        }

        public static bool Update(bool CheckOnly, string UpdaterPath, string UpdaterName, string ApplicationName, bool showUpdateDialog, string subFolder)
        {
            return Update(CheckOnly, UpdaterPath, UpdaterName, ApplicationName, showUpdateDialog, subFolder, string.Empty);
        }

        public static bool Update(bool CheckOnly, string UpdaterPath, string UpdaterName, string ApplicationName, bool showUpdateDialog, string subFolder, string appPath)
        {
            Log.Information("TrueUpdate.Update");
            // subFolder is trimmed before the try, so a null subFolder sends a
            // NullReferenceException to the caller.
            subFolder = subFolder.Trim();
            bool retval = false;
            try
            {
                Log.Information("HTTP Subfolder: {0}", subFolder);
                Log.Information("Creating update process");

                Process updater = new Process();
                updater.StartInfo.FileName = Path.Combine(UpdaterPath, UpdaterName);
                updater.StartInfo.WindowStyle = ProcessWindowStyle.Normal;

                if (CheckOnly)
                {
                    Log.Information("Check only");
                    // For subFolder "beta" and appPath C:\App this builds CheckOnly Silent
                    // /folder:beta /appPath:"C:\App". An empty value drops its switch.
                    updater.StartInfo.Arguments = "CheckOnly Silent" + (subFolder.Length > 0 ? " /folder:" + subFolder : "") + (appPath.Length > 0 ? " /appPath:\"" + appPath + "\"" : "");
                }
                else
                {
                    updater.StartInfo.Arguments = (subFolder.Length > 0 ? " /folder:" + subFolder : "") + (appPath.Length > 0 ? " /appPath:\"" + appPath + "\"" : "");
                }

                Log.Information("Arguments: {0}", updater.StartInfo.Arguments);
                Log.Information("Starting update process");
                updater.Start();

                if (!CheckOnly)
                {
                    if (showUpdateDialog)
                    {
                        Log.Information("Message box prompt for update");
                        MessageBox.Show(string.Concat("An update for ", ApplicationName, " exists.  ", ApplicationName, " will now close to preform the update."), "Update Required", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }

                if (CheckOnly)
                {
                    Log.Information("Check only wait for process exit");
                    updater.WaitForExit();
                    // Only an exit code of -1 gives true; any other code, 0 included, gives false.
                    retval = updater.ExitCode == -1;
                    Log.Information("ExitCode: " + retval.ToString());
                }
            }
            catch (Win32Exception ex)
            {
                // Process.Start raises Win32Exception when the updater cannot be launched, for
                // example when the file is missing. That case is logged and returns false. Other
                // exception types propagate.
                Log.Error("TrueUpdate Win32Exception: {0}", false, ex.Message);
            }
            return retval;
        }
    }
}
