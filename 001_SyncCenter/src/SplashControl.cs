using System.Windows;
using System.Windows.Controls;

namespace SyncCenter
{
	/// <summary>
	/// Shown in the foreground while the modules load at start.
	/// </summary>
	public class SplashControl : UserControl
	{
		public SplashControl()
		{
			this.Content = new TextBlock()
			{
				Text = "MitaTo SyncCenter",
				FontSize = 20,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center
			};
		}
	}
}
