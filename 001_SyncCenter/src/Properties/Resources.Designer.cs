// Written by hand in place of the missing generated resources class: only AppIcon, which
// MainWindow puts in the tray. The icon is embedded as SyncCenter.Properties.AppIcon.ico.
namespace SyncCenter.Properties
{
	internal class Resources
	{
		private static System.Drawing.Icon appIcon;

		internal static System.Drawing.Icon AppIcon
		{
			get
			{
				if (appIcon == null)
				{
					using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("SyncCenter.Properties.AppIcon.ico"))
					{
						appIcon = new System.Drawing.Icon(stream);
					}
				}
				return appIcon;
			}
		}
	}
}
