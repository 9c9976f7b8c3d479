/*
 * The home page, bound to a PageHomeModel. Each navigation button records an analytics event, then
 * slides to its named page. The sync button covers the page with a wait overlay and, on a
 * background thread, pauses the automatic sync, syncs with the gateway and restarts the automatic
 * sync. On the UI thread it then adds a success or error notification, and on error also shows a
 * prompt.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace SyncCenter
{
	public partial class PageHome : PageBase, INavigatablePage
	{
		PageHomeModel _dataModel;

		public delegate void MethodInvoker();

		public PageHome(PagesManager pageManager)
			: base(pageManager)
		{
			InitializeComponent();

			// The model is the page's DataContext, so the XAML bindings read from it.
			_dataModel = new PageHomeModel();
			this.DataContext = _dataModel;
		}

		private void ButtonShowAppsPage(object sender, RoutedEventArgs e)
		{
			AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "UIAction", "Button-Home-Apps");
			pageManager.SwitchPage("pageApps", TransitionKind.Slide, TransitionDirection.RightToLeft);
		}

		private void ButtonShowSettingsPage(object sender, RoutedEventArgs e)
		{
			AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "UIAction", "Button-Home-Settings");
			pageManager.SwitchPage("pageSettings", TransitionKind.Slide, TransitionDirection.RightToLeft);
		}

		private void ButtonShowNotificationListPage(object sender, RoutedEventArgs e)
		{
			AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "UIAction", "Button-Home-NotificationList");
			pageManager.SwitchPage("pageNotificationList", TransitionKind.Slide, TransitionDirection.RightToLeft);
		}

		private void ButtonShowIssueListPage(object sender, RoutedEventArgs e)
		{
			AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "UIAction", "Button-Home-IssueList");
			pageManager.SwitchPage("pageIssueList", TransitionKind.Slide, TransitionDirection.RightToLeft);
		}

		private void ButtonLaunchFastTrakker(object sender, RoutedEventArgs e)
		{
			AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "UIAction", "Button-Home-ShowFastTrakker");
			App.ModuleCollection.ShowModule (new Guid ("3C014252-FA99-49AE-A7C1-62429A2DAA51"));
		}

		public void OnNavigatedTo()
		{
			// Calling the model's change handler with null arguments forces it to refresh each
			// time the page is shown.
			_dataModel.OnModuleCollectionChanged(null, null);
		}

		/// <summary>
		/// Runs on the UI thread. The overlay is dismissed first so the error prompt can be seen.
		/// </summary>
		private void OnSyncCompleted(int errorCode)
		{
			pageManager.DismissForeground();
			if (errorCode == Constants.ERROR_NONE)
			{
				App.NotificationCollection.Add (NotificationItem.Create (Constants.MODULE_GUID_SYNC_CENTER, Constants.NOTIFICATION_KIND_INFO, "Successfully synced with Cloud Service"));
			}	else {
				string errorMessage = Misc.ErrorMessageForCode(errorCode);
				pageManager.PresentPrompt(errorMessage, false, null);
				App.NotificationCollection.Add (NotificationItem.Create (Constants.MODULE_GUID_SYNC_CENTER, Constants.NOTIFICATION_KIND_ERROR, "Failed to sync with Cloud Service. " + errorMessage));
			}
		}

		private void OnButtonSync(object sender, RoutedEventArgs e)
		{
			AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "UIAction", "Button-Home-Sync");

			WaitControl waitControl = new WaitControl();
			waitControl.UpdateMessage("Syncing");
			pageManager.PresentInForeground(waitControl);

			Thread thread = new Thread(new ThreadStart(() =>
			{
				// The automatic sync is paused for the manual sync and restarted afterwards,
				// whatever errorCode is returned.
				AutoSync.Instance.Stop();
				int errorCode = GatewayClient.SyncWithGateway();
				AutoSync.Instance.Start();
				this.Dispatcher.Invoke(new System.Action(() =>
				{
					this.OnSyncCompleted(errorCode);
				}), null);
			}));
			thread.IsBackground = true;
			thread.Name = "HttpThread";
			thread.Start();
		}
	}
}
