/*
 * Shows GPS information in one of three views stacked inside panelContent: the details control,
 * the satellite status control and a crumb panel. Each Show method hides the other two views,
 * docks its own view to fill the panel and sets the switch menu text to the view that Switch leads
 * to. A two-second timer refreshes the details or satellite view, and it runs only while the form
 * is active. Closing the form also removes it from FormStack.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using garsaTra.CF.Util;
using garsaTra.CF.Gps;

namespace RalsaTix.Forms
{
	public class GpsForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu;
        private SatelliteStatus satelliteStatus;
        private System.Windows.Forms.Timer timerUpdateUI;
        private GpsDetails gpsDetails;
        private Panel panelContent;
        private Panel panelCrumb;
        private TextBox textBoxStatus;
        private MenuItem menuItemBack;
        private MenuItem menuItemSwitch;

		public GpsForm()
		{
            InitializeComponent();
            this.Text = RalsaTix.AppSettings.Instance.ApplicationName;
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Details is the starting view; it is docked and shown before it is refreshed.
            ShowDetails();
            gpsDetails.Refresh();
        }

        protected override void OnActivated(EventArgs e)
        {
            // Updating here shows fresh data at once instead of after the first 2000 ms tick.
            gpsDetails.UpdateDetails();
            timerUpdateUI.Enabled = true;
            base.OnActivated(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            // Stopping the timer keeps an inactive form from updating its GPS controls.
            timerUpdateUI.Enabled = false;
            base.OnDeactivate(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }

        private void ShowDetails()
        {
            satelliteStatus.Hide();
            panelCrumb.Hide();

            menuItemSwitch.Text = "Satellites";
            // The designer size is only 46 by 40, so docking to Fill is what makes the view cover
            // panelContent.
            gpsDetails.Dock = DockStyle.Fill;
            gpsDetails.Show();
            gpsDetails.Redraw();
        }

        private void ShowSatellites()
        {
            gpsDetails.Hide();
            panelCrumb.Hide();

            menuItemSwitch.Text = "Details";
            satelliteStatus.Dock = DockStyle.Fill;
            satelliteStatus.Show();
        }

        private void ShowCrumb()
        {
            gpsDetails.Hide();
            satelliteStatus.Hide();

            menuItemSwitch.Text = "Details";
            panelCrumb.Dock = DockStyle.Fill;
            panelCrumb.Show();
        }

        private void OnMenuItemCrumbClick2(object sender, EventArgs e)
        {
            ShowCrumb();
        }

        private void OnTimerUpdateUITick(object sender, System.EventArgs e)
        {
            // Any view other than satellites, including the crumb panel, gets a details update.
            if (satelliteStatus.Visible)
            {
                satelliteStatus.UpdateSatellites();
            }
            else
            {
                gpsDetails.UpdateDetails();
            }
        }

        private void OnMenuItemSwitchClick(object sender, System.EventArgs e)
        {
            // From either satellites or the crumb panel, Switch returns to details.
            if (gpsDetails.Visible)
            {
                ShowSatellites();
            }
            else
            {
                ShowDetails();
            }
        }

        private void OnMenuItemBackClick(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
        {
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.timerUpdateUI = new System.Windows.Forms.Timer();
            this.gpsDetails = new garsaTra.CF.Gps.GpsDetails();
            this.textBoxStatus = new System.Windows.Forms.TextBox();
            this.panelContent = new System.Windows.Forms.Panel();
            this.panelCrumb = new System.Windows.Forms.Panel();
            this.satelliteStatus = new garsaTra.CF.Gps.SatelliteStatus();
            this.menuItemBack = new System.Windows.Forms.MenuItem();
            this.menuItemSwitch = new System.Windows.Forms.MenuItem();
            this.panelContent.SuspendLayout();
            this.panelCrumb.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemBack);
            this.mainMenu.MenuItems.Add(this.menuItemSwitch);
            // 
            // timerUpdateUI
            // 
            this.timerUpdateUI.Interval = 2000;
            this.timerUpdateUI.Tick += new System.EventHandler(this.OnTimerUpdateUITick);
            // 
            // gpsDetails
            // 
            this.gpsDetails.Location = new System.Drawing.Point(74, 17);
            this.gpsDetails.Name = "gpsDetails";
            this.gpsDetails.Size = new System.Drawing.Size(46, 40);
            this.gpsDetails.TabIndex = 1;
            // 
            // satelliteStatus
            // 
            this.satelliteStatus.Location = new System.Drawing.Point(14, 16);
            this.satelliteStatus.Name = "satelliteStatus";
            this.satelliteStatus.Size = new System.Drawing.Size(45, 41);
            this.satelliteStatus.TabIndex = 0;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.panelCrumb);
            this.panelContent.Controls.Add(this.satelliteStatus);
            this.panelContent.Controls.Add(this.gpsDetails);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(240, 268);
            // 
            // textBoxStatus
            // 
            this.textBoxStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxStatus.Location = new System.Drawing.Point(3, 94);
            this.textBoxStatus.Multiline = true;
            this.textBoxStatus.Name = "textBoxStatus";
            this.textBoxStatus.Size = new System.Drawing.Size(171, 69);
            this.textBoxStatus.TabIndex = 1;
            // 
            // menuItemBack
            // 
            this.menuItemBack.Text = "Back";
            this.menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
            // 
            // menuItemSwitch
            // 
            this.menuItemSwitch.Text = "Switch";
            this.menuItemSwitch.Click += new System.EventHandler(this.OnMenuItemSwitchClick);
            // 
            // GpsForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "GpsForm";
            this.Text = "";
            this.panelContent.ResumeLayout(false);
            this.panelCrumb.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
