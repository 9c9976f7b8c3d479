/*
 * Runs the application as a single instance, using a named mutex to decide whether this process is
 * the first. The first instance runs any pending updater, then loads AppCore.dll from the App
 * subfolder beside the executable, creates SyncCenter.App by reflection and runs it until it
 * exits. A later instance broadcasts a registered window message and exits. Each step and error is
 * appended through WriteToLog to a log file under the common application data folder.
 */
using System;
using System.Windows;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Threading; 
using System.Runtime.InteropServices;

namespace SyncCenter
{
    public class Startup
    {
        [DllImport("user32")]
        private static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
        [DllImport("user32")]
        private static extern int RegisterWindowMessage(string message);
        /// <summary>
        /// RegisterWindowMessage returns the same id for the same string in every process, so both
        /// instances agree on this message. UNIQUE_MUTEX_NAME is a const, so it already has its
        /// value when this initializer runs.
        /// </summary>
        private static readonly int WM_MOVE_TO_TOP = RegisterWindowMessage("WM_MOVE_TO_TOP" + UNIQUE_MUTEX_NAME);

        const int HWND_BROADCAST = 0xffff;
        private const string UNIQUE_MUTEX_NAME = "MITATOSYNCCENTER";   // Any unique string will do here

        [STAThread]
        public static void Main()
        {
            try
            {
                WriteToLog('I', "SyncCenter:" + Assembly.GetExecutingAssembly().GetName().Version);
                
                Boolean firstInstance;
                // The mutex is requested as initially owned; firstInstance is true only when this
                // call created it, so a second process sees false while the first still holds the
                // name.
                System.Threading.Mutex mutex = new System.Threading.Mutex(true, UNIQUE_MUTEX_NAME, out firstInstance);
                if (firstInstance)
                {
                    // Runs before AppCore.dll is loaded, so whatever the updater changes is in
                    // place when the assembly is read.
                    ApplyUpdates();
                    String appCorePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "App/AppCore.dll");
                    Assembly a = Assembly.LoadFrom(appCorePath);
                    // If the type is not found, CreateInstance returns null, and app.Run then
                    // throws into the outer catch.
                    System.Windows.Application app = (System.Windows.Application)a.CreateInstance("SyncCenter.App");
                    app.Run();

                    mutex.WaitOne();
                    mutex.ReleaseMutex();
                }
                else 
                    // Notify existing instance that another instance was started by sending it our special window message
                    PostMessage((IntPtr)HWND_BROADCAST, WM_MOVE_TO_TOP, IntPtr.Zero, IntPtr.Zero);
                
                mutex = null;
            }
            catch (Exception err)
            {
                WriteToLog('E', err.Message + ":" + err.StackTrace);
                MessageBox.Show("MitaTo SyncCenter encountered a problem. Please contact support.", "MitaTo SyncCenter");
            }
        }

        static void ApplyUpdates() {
            try
            {
                String updateFile = Path.Combine(new String[] {
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "MitaTo",
                "SyncCenter",
                "Updates",
                "483F90BF-77D0-4E10-AFD1-826CE46B5DB3.zip"});
                if (File.Exists(updateFile)) {
                    try {
                        WriteToLog('I', "App Core update available, starting updater");
                        ProcessStartInfo info = new ProcessStartInfo();
                        info.UseShellExecute = true;
                        // With shell execute, the runas verb asks for elevation. If it is refused,
                        // Process.Start throws, the error is logged and startup continues.
                        info.Verb = "runas";
                        info.FileName = "AppUpdater.exe";
                        info.WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        info.WindowStyle = ProcessWindowStyle.Hidden;
                        Process process = Process.Start(info);
                        // Blocks until the updater exits, so the application starts only
                        // afterwards.
                        process.WaitForExit();
                    } catch(Exception err) {
                        WriteToLog('E', err.Message + ":" + err.StackTrace);
                    } finally {
                        try { 
                            // The update file is deleted whether the updater succeeded, failed or
                            // was refused, so each update is attempted at most once.
                            File.Delete(updateFile);
                        }
                        catch (Exception err)
                        {
                            WriteToLog('E', err.Message + ":" + err.StackTrace);
                        }
                    }
                    
                }
            }
            catch (Exception err)
            {
                WriteToLog('E', err.Message + ":" + err.StackTrace);
            }
        }

        private static void WriteToLog(char kind, String mess)
        {
            // Any failure here is swallowed, so logging cannot break startup or the catch blocks
            // that call it.
            try
            {
                String logDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", "Logs");
                Directory.CreateDirectory(logDir);
                DateTime dt = DateTime.Now;
                // Builds a line of the form yyyy-MM-dd HH:mm:ss, a tab, the kind in brackets ('I'
                // or 'E' here), another tab, then the message prefixed with "Exe: ".
                String line = String.Format("{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}\t[{6}]\t{7}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, kind, "Exe: " + mess);
                Console.WriteLine(line);
                // Opened in append mode, so lines from every run accumulate in one file.
                using (StreamWriter sw = new StreamWriter(Path.Combine(logDir, "SyncCenter.log"), true))
                {
                    sw.WriteLine(line);
                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception)
            {
                // Ignore in case logging system unavailable
            }
        }

    }
}
