/*
 * Shows a panel saying that no application features are available, with a link to sync. Start
 * replaces the host's main menu with a lone Exit item and shows the panel. Exit and the sync link
 * both report back through the delegate saved in Start, so Start must run before either is
 * clicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace RalsaTix.Controls
{
	public class ActivationPanel : ContentControl
	{
		public const string Id = "1D74E571-CD2B-40a4-9126-59D1743DEFE0";

		private ContentControlDelegate _delegate;
		private MainMenu _mainMenu;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.LinkLabel linkSync;
		private System.Windows.Forms.Label label1;

		public override string GetId()
		{
			return Id;
		}

		public override void Start( MainMenu mainMenu, ContentControlDelegate contentDelegate )
		{
			_mainMenu = mainMenu;
			_delegate = contentDelegate;

			_mainMenu.MenuItems.Clear();

			MenuItem menuExit = new MenuItem();
			menuExit.Text = "Exit";
			menuExit.Click += new EventHandler( OnMenuItemExitClick );
			_mainMenu.MenuItems.Add( menuExit );

			Show();
		}

		private void OnMenuItemExitClick( object sender, EventArgs e )
		{
			Hide();
			_delegate.ContentControlExit();
		}

		public ActivationPanel()
		{
			InitializeComponent();

			// When either reader setting is 1, the text instead says that new features exist and
			// the sync link is hidden, which leaves Exit as the only action.
			if (AppSettings.Instance.EnableJobClockReader == 1 || AppSettings.Instance.EnablePocketClock == 1)
			{
				label1.Text = "New application features are available. Exit and reopen RalsaTix to see the new features.";
				linkSync.Hide();
			}		
		}

		private void OnSyncLinkClick( object sender, EventArgs e )
		{
			_delegate.ContentControlSync();	
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.linkSync = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// linkSync
			// 
			this.linkSync.Location = new System.Drawing.Point( 0, 110 );
			this.linkSync.Name = "linkSync";
			this.linkSync.Size = new System.Drawing.Size( 241, 20 );
			this.linkSync.TabIndex = 3;
			this.linkSync.Text = "Tap here to sync via Cloud Service";
			this.linkSync.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.linkSync.Click += new System.EventHandler( this.OnSyncLinkClick );
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point( 3, 41 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 234, 58 );
			this.label1.Text = "No application features are available. Verify TimeSummit has been setup and then Sync to check for new features.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// ActivationPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add( this.linkSync );
			this.Controls.Add( this.label1 );
			this.Name = "ActivationPanel";
			this.Size = new System.Drawing.Size( 240, 165 );
			this.ResumeLayout( false );
		}
	}
}
