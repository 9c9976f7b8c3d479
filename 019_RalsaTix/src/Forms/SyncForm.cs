/*
 * Shows whether and when the device last synced and runs one sync when Sync is chosen. The
 * constructor reads the last sync date and whether the app is configured from AppSettings, and
 * turns Sync off when it is not configured. A Sync click checks the network, then starts a
 * Synchronizer with this form as its delegate. SynchronizerSyncComplete moves itself onto the UI
 * thread, shows the result, tells the opener through the update delegate and closes the form.
 * Closing also removes the form from FormStack.
 */
namespace RalsaTix.Forms
{
	using System;
	using System.Windows.Forms;

	using garsaTra.CF.Util;
	using RalsaTix.Net;

	/// <summary>
	/// Sync with Cloud Service: shows when the device last synced and runs a Synchronizer on Sync.
	/// When the sync ends the result is shown and the form that opened this one is told to reload.
	/// </summary>
	public class SyncForm : Form, SynchronizerDelegate
	{
		/// <summary>
		/// Callback to the form that opened this one; it may be null, and then nothing is told
		/// after a sync.
		/// </summary>
		private UpdateDelegate _updateDelegate;

		private MainMenu mainMenu;
		private MenuItem menuItemBack;
		private MenuItem menuItemSync;
		private MenuItem menuItemLog;
		private Label labelLastSync;
		private Label labelStatus;

		public SyncForm(UpdateDelegate updateDelegate)
		{
			_updateDelegate = updateDelegate;
			InitializeComponent();
			this.Text = AppSettings.Instance.ApplicationName;
			// DateTime.MinValue stands for a device that has never synced, so it gets its own text
			// instead of a formatted date.
			if (AppSettings.Instance.LastSyncDate == DateTime.MinValue)
			{
				labelLastSync.Text = "This device has not synced yet.";
			}
			else
			{
				labelLastSync.Text = "Last sync " + DateTimeHelper.NiceDateTime(AppSettings.Instance.LastSyncDate);
			}
			// Without configuration Sync stays disabled for the life of this form, and the status
			// label says why.
			if (!AppSettings.Instance.IsConfigured())
			{
				labelStatus.Text = "Enter the Cloud Service email, password and device name in Preferences first.";
				menuItemSync.Enabled = false;
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Removes this form from the form stack before the base class runs the normal close.
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		private void OnMenuItemSyncClick(object sender, EventArgs e)
		{
			if (!Misc.HasNetworkConnection())
			{
				MessageBox.Show(Misc.GetErrorMessage(106), AppSettings.Instance.ApplicationName);
				return;
			}
			// Disabled before the sync starts so a second tap cannot start another Synchronizer;
			// it is not turned back on because completion closes the form.
			menuItemSync.Enabled = false;
			Synchronizer syncer = new Synchronizer(true, true);
			syncer.Delegate = this;
			syncer.Sync();
		}

		public void SynchronizerSyncComplete(int responseCode, int syncPhase, string messageText)
		{
			// The callback can arrive on a thread other than the UI thread. It re-invokes itself
			// there with the same arguments and returns, so the body runs once, on the UI thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(delegate() { SynchronizerSyncComplete(responseCode, syncPhase, messageText); }));
				return;
			}

			// Zero means success, and any message text is added on a new line; any other code is
			// shown through Misc.GetErrorMessage.
			if (responseCode == 0)
			{
				string text = "Sync complete";
				if (messageText != null && messageText.Length > 0)
				{
					text += "\r\n" + messageText;
				}
				MessageBox.Show(text, AppSettings.Instance.ApplicationName);
			}
			else
			{
				MessageBox.Show(Misc.GetErrorMessage(responseCode), AppSettings.Instance.ApplicationName);
			}

			// The opener is told after the message box is dismissed and before this form closes.
			if (_updateDelegate != null)
			{
				_updateDelegate.updateDelegateUpdate(this, null);
			}
			Close();
		}

		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			Close();
		}

		private void OnMenuItemLogClick(object sender, EventArgs e)
		{
			FormStack.Instance.ShowForm(new LogListForm());
		}

		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.menuItemSync = new System.Windows.Forms.MenuItem();
			this.menuItemLog = new System.Windows.Forms.MenuItem();
			this.labelLastSync = new System.Windows.Forms.Label();
			this.labelStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.mainMenu.MenuItems.Add(this.menuItemBack);
			this.mainMenu.MenuItems.Add(this.menuItemSync);
			this.mainMenu.MenuItems.Add(this.menuItemLog);
			this.menuItemBack.Text = "Back";
			this.menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
			this.menuItemSync.Text = "Sync";
			this.menuItemSync.Click += new System.EventHandler(this.OnMenuItemSyncClick);
			this.menuItemLog.Text = "Log";
			this.menuItemLog.Click += new System.EventHandler(this.OnMenuItemLogClick);
			this.labelLastSync.Location = new System.Drawing.Point(3, 10);
			this.labelLastSync.Name = "labelLastSync";
			this.labelLastSync.Size = new System.Drawing.Size(234, 40);
			this.labelStatus.Location = new System.Drawing.Point(3, 56);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(234, 80);
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.labelLastSync);
			this.Controls.Add(this.labelStatus);
			this.Menu = this.mainMenu;
			this.Name = "SyncForm";
			this.ResumeLayout(false);
		}
	}
}
