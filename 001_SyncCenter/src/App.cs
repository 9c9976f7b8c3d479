using System.Windows;

namespace SyncCenter
{
	/// <summary>
	/// The application that SyncCenter.exe creates by name from App/AppCore.dll and runs without a
	/// window: it opens MainWindow itself.
	/// </summary>
	public class App : Application
	{
		public static ModuleStore ModuleCollection { get; private set; }

		public static NotificationCollection NotificationCollection { get; private set; }

		/// <summary>True while PagesManager shows something in the foreground.</summary>
		public static bool ForegroundActive { get; set; }

		public App()
		{
			// Made here, on the UI thread, whose dispatcher ModuleStore keeps.
			ModuleCollection = new ModuleStore();
			NotificationCollection = new NotificationCollection();
		}

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			LogFile.Instance.Info("SyncCenter starting");
			this.MainWindow = new MainWindow();
			this.MainWindow.Show();
		}
	}
}
