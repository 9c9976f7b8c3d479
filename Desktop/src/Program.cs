using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTra.Logging;
using garsaTra.Policies;
using garsaTra.PolicyQueue;
using garsaTra.Resources;
using garsaTra.Splash;
using garsaTra.VKD.Business;
using MitaTo.DependencyResolution;
using ApplicationSettings = garsaTra.Common.SystemSettings;

namespace garsaTra.Desktop
{
    /// <summary>
    /// The desktop program's start: crash handlers, log, IoC modules and settings files, then the splash
    /// while the database connection, its version and the seat licence are checked; a failed check shows
    /// its message and ends the program, otherwise the policy queue client and the screen host run.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += CrashAnalyzer.ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CrashAnalyzer.UnhandledException;

            ApplicationSettings.ApplicationName = Application.ProductName;
            Log.Init(Application.CompanyName, ApplicationSettings.ApplicationName, Application.ProductVersion, Environment.UserName);

            IoC.AddModule<TimeSummitDataDependencyModule>();
            IoC.AddModule<PoliciesDependencyModule>();
            IoC.AddModule<VKDDbDependencyModule>();

            Initialize.CreateXML(ApplicationSettings.ApplicationDataPath);

            float dpi;
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                dpi = graphics.DpiX;
            }
            SplashScreen.Display(4, ApplicationSettings.ApplicationName, Resource.GetIcon(Resources.Icons.Icon.Clock),
                Resource.GetImage(Resources.PNG.PNG.SplashScreen), dpi);

            // The database settings are kept under the application's own key, as LocalSettings' are.
            SplashScreen.UpdateStep("Connecting to the database");
            Connections.Application = ApplicationSettings.SystemApplicationName;
            Connections.StartSQLService();
            Exception connectionException;
            if (!Connections.ValidConnection(15, out connectionException))
            {
                Log.Error("Connection to {0} failed: {1}", Connections.Server, connectionException?.Message);
                End(MessageType.CONNECT_FAILED);
                return;
            }

            SplashScreen.UpdateStep("Checking the database version");
            string databaseVersion;
            using (Settings settings = new Settings())
            {
                databaseVersion = settings.Version;
            }
            if (Database.ApplicationVersionNewer(databaseVersion, Connections.LowestVersion))
            {
                End(MessageType.DATABASE_OLD);
                return;
            }
            if (Database.ApplicationVersionNewer(Connections.Version, databaseVersion))
            {
                End(MessageType.DATABASE_NEW);
                return;
            }

            // Reading the edition first sets whether it uses seat licences at all.
            SplashScreen.UpdateStep("Checking the license");
            string application = OEM.ApplicationID.ToString();
            ApplicationSettings.SerialApplicationName = application;
            if (!License.Add(application))
            {
                SplashScreen.CloseSplash();
                MessageBox.Show("All licensed seats are in use.", ApplicationSettings.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // Works off the jobs that BulkEnqueue and PolicyErrorChecker put on the policy queue.
            new PolicyQueueClient().Start();

            try
            {
                SplashScreen.UpdateStep("Loading the screens");
                using (ScreenHost host = new ScreenHost(Path.Combine(ApplicationSettings.ApplicationDataPath, "UIAddIns.xml")))
                {
                    SplashScreen.CloseSplash();
                    Application.Run(host);
                }
            }
            finally
            {
                License.Remove(application);
            }
        }

        private static void End(MessageType message)
        {
            SplashScreen.CloseSplash();
            Messages.ShowMessage(message, null, ApplicationSettings.ApplicationName, false, null);
        }
    }
}
