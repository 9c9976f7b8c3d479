/*
 * Lists the installed modules and navigates to the home page and the management page. Each view
 * button carries its module's Guid in its Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
namespace SyncCenter
{
	public partial class PageApps : PageBase
	{
		public PageApps(PagesManager pageManager)
			: base(pageManager)
		{
			InitializeComponent();
		}

		private void OnButtonBack(object sender, RoutedEventArgs e)
		{
			pageManager.SwitchPage("pageHome", TransitionKind.Slide, TransitionDirection.LeftToRight);
		}

		private void OnButtonManage(object sender, RoutedEventArgs e)
		{
			pageManager.SwitchPage("pageAppsManage", TransitionKind.Slide, TransitionDirection.RightToLeft);
		}

		private void OnButtonViewClick(object sender, RoutedEventArgs e)
		{
			// The button's Tag must hold a boxed Guid, or this cast throws.
			Guid moduleGuid = (Guid)((Button)sender).Tag;

			AppSettings.Instance.ActiveModuleGuid = moduleGuid;

			ModuleItem moduleInfoItem = App.ModuleCollection.ItemWithGuid(moduleGuid);
			// The first view shows "LOADING", waits 500 ms off the UI thread, then shows the
			// module on the UI thread and sets the caption to "OPEN". The flag is set before the
			// wait, so a second click during the wait shows the module directly.
			if (!moduleInfoItem.IsWpfInitialized)
			{
				moduleInfoItem.IsWpfInitialized = true;
				((Button)sender).Content = "LOADING";

				Thread thread = new Thread(new ThreadStart(() =>
				{
					// ShowModule runs on the UI thread, so this pause is when the "LOADING"
					// caption gets rendered.
					Thread.Sleep(500);
					this.Dispatcher.Invoke(new System.Action(() =>
					{
						App.ModuleCollection.ShowModule(moduleGuid);
						((Button)sender).Content = "OPEN";
					}), null);
				}));
				thread.Name = "ShowThread";
				thread.IsBackground = true;
				thread.Start();
			}
			else
			{
				App.ModuleCollection.ShowModule(moduleGuid);
			}
		}

	}
}
