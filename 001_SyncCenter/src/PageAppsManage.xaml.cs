/*
 * Handles module updates. Checking for updates refreshes the module list from the gateway and
 * counts the usable updates. Installing runs a FileFetcher for the module on its own thread, and
 * progress and completion come back through the IFileFetcherDelegate callbacks. Each running
 * fetcher is kept in a dictionary keyed by Guid, so the cancel button can find it. The item's
 * Buttons, Download and Message visibilities are switched to show which stage the module is in.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Threading;
using Common;

namespace SyncCenter
{
	public partial class PageAppsManage : PageBase, IFileFetcherDelegate
	{
		/// <summary>
		/// Written by the fetch threads and read or changed by the UI handlers, so every access
		/// holds a lock on the dictionary.
		/// </summary>
		private Dictionary<Guid, FileFetcher> _fileFetchers = new Dictionary<Guid, FileFetcher>();

		public PageAppsManage(PagesManager pageManager)
			: base(pageManager)
		{
			InitializeComponent();
		}

		private void OnButtonBack(object sender, System.Windows.RoutedEventArgs e)
		{
			pageManager.SwitchPage("pageApps", TransitionKind.Slide, TransitionDirection.LeftToRight);
		}

		private void OnButtonCheckForUpdates(object sender, RoutedEventArgs e)
		{
			WaitControl waitControl = new WaitControl();
			waitControl.UpdateMessage("Checking for Updates");
			pageManager.PresentInForeground(waitControl);

			Thread thread = new Thread(new ThreadStart(() =>
			{
				bool success = App.ModuleCollection.RefreshFromGateway();
				this.Dispatcher.Invoke(new System.Action(() =>
				{
					pageManager.DismissForeground();

					string message;
					if (success)
					{
						int count = 0;
						foreach (ModuleItem moduleInfoItem in App.ModuleCollection)
						{
							if (moduleInfoItem.IsUpdateAvailable)
							{
								// An update is counted if its module needs no activation, or is
								// activated. For example, with three updates where one needs an
								// activation that is missing, count is 2 and the message is "There
								// are 2 updates available".
								if (!moduleInfoItem.RequiresActivation || (moduleInfoItem.RequiresActivation && ActivationSettings.Instance.IsModuleActivated(moduleInfoItem.Guid)))
								{
									count++;
								}
							}
						}

						switch (count)
						{
							case 0:
								message = "All apps are up-to-date";
								break;
							case 1:
								message = "There is one update available";
								break;
							default:
								message = string.Format("There are {0} updates available", count);
								break;
						}
					}
					else
						message = "Unable to check for updates. Check your internet connection and try again.";

					pageManager.PresentPrompt(message, false, null);
				}), null);
			}));
			thread.Name = "CheckThread";
			thread.IsBackground = true;
			thread.Start();
		}

		private void OnButtonInstallClick(object sender, RoutedEventArgs e)
		{
			Guid moduleGuid = (Guid)((Button)sender).Tag;
			ModuleItem moduleInfoItem = App.ModuleCollection.ItemWithGuid(moduleGuid);
			// Moves the item into the downloading state: progress bar shown, buttons and message
			// hidden.
			moduleInfoItem.DownloadPercent = 0;
			moduleInfoItem.ButtonsVisibility = System.Windows.Visibility.Collapsed;
			moduleInfoItem.DownloadVisibility = System.Windows.Visibility.Visible;
			moduleInfoItem.MessageVisibility = System.Windows.Visibility.Collapsed;

			Thread thread = new Thread(new ThreadStart(() =>
			{
				UpdateHelper updateHelper = new UpdateHelper();
				// The latest release is fetched again, because the update may have been withdrawn
				// since the last check.
				ReleaseInfo releaseInfo = updateHelper.GetLatestReleaseForModule(moduleGuid);
				
				// Make sure we still have it
				if (releaseInfo == null)
				{
					LogFile.Instance.Info("PageAppsManager: Update no longer available");

					// The item is put back to show its buttons, with the update flag cleared.
					moduleInfoItem.IsUpdateAvailable = false;
					moduleInfoItem.ButtonsVisibility = System.Windows.Visibility.Visible;
					moduleInfoItem.DownloadVisibility = System.Windows.Visibility.Collapsed;
					moduleInfoItem.MessageVisibility = System.Windows.Visibility.Collapsed;

					return;
				}

				// Builds the download URL from the update base URL plus the release filename. The
				// file is saved as "<guid>.zip" in that module's updates folder.
				string url = UpdateHelper.GetUrl() + releaseInfo.Filename;
				string downloadPath = System.IO.Path.Combine(UpdateHelper.GetUpdatesFolder(moduleGuid), moduleGuid.ToString() + ".zip");

				FileFetcher fileFetcher = new FileFetcher(moduleGuid, this, url, downloadPath, releaseInfo.FileSize);
				lock (this._fileFetchers)
					this._fileFetchers[moduleGuid] = fileFetcher;
				// FetchSync blocks this worker until the download ends and reports through the
				// delegate callbacks.
				fileFetcher.FetchSync();
			}));
			thread.Name = "FetchThread";
			thread.IsBackground = true;
			thread.Start();
		}

		public void FileFetcherUpdateStatus(Guid moduleGuid, int percentComplete)
		{
			ModuleItem moduleInfoItem = App.ModuleCollection.ItemWithGuid(moduleGuid);
			moduleInfoItem.DownloadPercent = percentComplete;
		}

		public void FileFetcherCompleted(Guid moduleGuid, bool success)
		{
			LogFile.Instance.Info("Fetch completed:" + moduleGuid + ":" + success);
			lock (_fileFetchers)
				_fileFetchers.Remove(moduleGuid);

			ModuleItem moduleInfoItem = App.ModuleCollection.ItemWithGuid(moduleGuid);
			// Success leaves only the message visible. Failure or cancellation restores the
			// buttons.
			if (success)
			{
				moduleInfoItem.ButtonsVisibility = System.Windows.Visibility.Collapsed;
				moduleInfoItem.DownloadVisibility = System.Windows.Visibility.Collapsed;
				moduleInfoItem.MessageVisibility = System.Windows.Visibility.Visible;
			}
			else
			{
				moduleInfoItem.ButtonsVisibility = System.Windows.Visibility.Visible;
				moduleInfoItem.DownloadVisibility = System.Windows.Visibility.Collapsed;
				moduleInfoItem.MessageVisibility = System.Windows.Visibility.Collapsed;
			}
		}

		private void OnButtonCancelClick(object sender, RoutedEventArgs e)
		{
			Guid moduleGuid = (Guid)((Button)sender).Tag;
			FileFetcher fileFetcher;
			bool found;
			lock (_fileFetchers)
				found = _fileFetchers.TryGetValue(moduleGuid, out fileFetcher);
			// Does nothing if the fetcher has not been registered yet, or if completion has
			// already removed it.
			if (found)
				fileFetcher.Cancel();
		}

		private void OnButtonEnableClick(object sender, RoutedEventArgs e)
		{
			Guid moduleGuid = (Guid)((Button)sender).Tag;
			bool isEnabled = App.ModuleCollection.ModuleIsEnabled(moduleGuid);
			// Flips the module's enabled state each time it is clicked.
			App.ModuleCollection.SetModuleEnabled(moduleGuid, !isEnabled);
		}
	}
}
