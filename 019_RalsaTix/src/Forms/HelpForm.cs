/*
 * Shows a help menu of four image buttons, each opening its own help form through the shared
 * FormStack, with a Back menu item that closes this form. The constructor builds the controls,
 * takes the title from AppSettings and then loads the button images from ImageStore. Closing the
 * form removes it from FormStack before the base close handling runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using garsaTra.CF.Images;
using garsaTra.CF.Util;
using garsaTra.CF.Controls;

namespace RalsaTix.Forms
{
	public class HelpForm : Form
	{
		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu;
		private MenuItem menuItemBack;
		private EButton buttonBattery;
		private EButton buttonLights;
		private EButton buttonCleaning;
		private EPanel panelControls;
		private Label labelCleaning;
		private Label labelLights;
		private Label labelBattery;
		private InputPanel inputPanel;
		private Label labelBluetooth;
		private EButton buttonBluetooth;

		/// <summary>
		/// HelpForm constructor
        /// </summary>
		public HelpForm()
		{
            InitializeComponent();

			this.Text = AppSettings.Instance.ApplicationName;

			// Must follow InitializeComponent, because the buttons it sets images on are created
			// there.
			LoadImages();

			if(components == null)
				components = new System.ComponentModel.Container();

			components.Add(inputPanel);
		}

		#region Private Methods

		/// <summary>
		/// LoadImages
		/// </summary>
		private void LoadImages()
		{
			// Battery button
			OpenNETCF.Drawing.Imaging.IImage img = ImageStore.FetchImage("JobClock.Battery.png", Draw.AlphaEnabled);
			// The same Draw.AlphaEnabled flag is used both to fetch and to set each image, so the
			// load and the draw agree on alpha blending.
			buttonBattery.SetIImage(img, Draw.AlphaEnabled);

			// Lights button
			img = ImageStore.FetchImage("JobClock.LightBoth.png", Draw.AlphaEnabled);
			buttonLights.SetIImage(img, Draw.AlphaEnabled);

			// Cleaning button
            img = ImageStore.FetchImage("JobClock.Clean.png", Draw.AlphaEnabled);
            buttonCleaning.SetIImage(img, Draw.AlphaEnabled);

			// Bluetooth button
			img = ImageStore.FetchImage("JobClock.JobClockExBlue.png", Draw.AlphaEnabled);
			buttonBluetooth.SetIImage(img, Draw.AlphaEnabled);
		}

		#endregion

        #region Form Events
		protected override void OnClosing(CancelEventArgs e)
		{
			// Every close reaches this override, including the Back menu path, so the form leaves
			// FormStack whichever way it closes.
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		/// <summary>
		/// OnButtonBatteryClick
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnButtonBatteryClick(object sender, EventArgs e)
		{
			// Each click builds a new help form instance and hands it to FormStack to show.
			garsaTra.CF.Util.FormStack.Instance.ShowForm(new HelpBatteryForm());
		}

		/// <summary>
		/// OnButtonLightsClick
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnButtonLightsClick(object sender, EventArgs e)
		{
			garsaTra.CF.Util.FormStack.Instance.ShowForm(new HelpLightsForm());
		}

		/// <summary>
		/// OnButtonCleanClick
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnButtonCleanClick(object sender, EventArgs e)
		{
			garsaTra.CF.Util.FormStack.Instance.ShowForm(new HelpCleaningForm());
		}

		/// <summary>
        /// OnButtonBluetoothClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void OnButtonBluetoothClick(object sender, EventArgs e)
		{
			garsaTra.CF.Util.FormStack.Instance.ShowForm(new HelpBluetoothForm());
		}

		/// <summary>
		/// OnMenuItemBackClick
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			// Close raises OnClosing, which removes the form from FormStack.
			this.Close();
		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			// When disposing is false, the managed components are left alone and only base
			// disposal runs.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
        /// <summary>
        /// InitializeComponent
        /// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.buttonBattery = new garsaTra.CF.Controls.EButton();
			this.buttonLights = new garsaTra.CF.Controls.EButton();
			this.buttonCleaning = new garsaTra.CF.Controls.EButton();
			this.labelBluetooth = new System.Windows.Forms.Label();
			this.buttonBluetooth = new garsaTra.CF.Controls.EButton();
			this.panelControls = new garsaTra.CF.Controls.EPanel();
			this.labelCleaning = new System.Windows.Forms.Label();
			this.labelLights = new System.Windows.Forms.Label();
			this.labelBattery = new System.Windows.Forms.Label();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.panelControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemBack);
			// 
			// menuItemBack
			// 
			this.menuItemBack.Text = "Back";
			this.menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
			// 
			// buttonBattery
			// 
			this.buttonBattery.BackColor = System.Drawing.SystemColors.Window;
			this.buttonBattery.DrawBorder = true;
			this.buttonBattery.FillColor = System.Drawing.SystemColors.Control;
			this.buttonBattery.ImageAlignment = System.Drawing.ContentAlignment.TopCenter;
			this.buttonBattery.Location = new System.Drawing.Point(3, 3);
			this.buttonBattery.Name = "buttonBattery";
			this.buttonBattery.PushButtonStyle = false;
			this.buttonBattery.Size = new System.Drawing.Size(48, 48);
			this.buttonBattery.SquareBorder = false;
			this.buttonBattery.TabIndex = 0;
			this.buttonBattery.Click += new System.EventHandler(this.OnButtonBatteryClick);
			// 
			// buttonLights
			// 
			this.buttonLights.BackColor = System.Drawing.SystemColors.Window;
			this.buttonLights.DrawBorder = true;
			this.buttonLights.FillColor = System.Drawing.SystemColors.Control;
			this.buttonLights.ImageAlignment = System.Drawing.ContentAlignment.TopCenter;
			this.buttonLights.Location = new System.Drawing.Point(3, 57);
			this.buttonLights.Name = "buttonLights";
			this.buttonLights.PushButtonStyle = false;
			this.buttonLights.Size = new System.Drawing.Size(48, 48);
			this.buttonLights.SquareBorder = false;
			this.buttonLights.TabIndex = 1;
			this.buttonLights.Click += new System.EventHandler(this.OnButtonLightsClick);
			// 
			// buttonCleaning
			// 
			this.buttonCleaning.BackColor = System.Drawing.SystemColors.Window;
			this.buttonCleaning.DrawBorder = true;
			this.buttonCleaning.FillColor = System.Drawing.SystemColors.Control;
			this.buttonCleaning.ImageAlignment = System.Drawing.ContentAlignment.TopCenter;
			this.buttonCleaning.Location = new System.Drawing.Point(3, 111);
			this.buttonCleaning.Name = "buttonCleaning";
			this.buttonCleaning.PushButtonStyle = false;
			this.buttonCleaning.Size = new System.Drawing.Size(48, 48);
			this.buttonCleaning.SquareBorder = false;
			this.buttonCleaning.TabIndex = 2;
			this.buttonCleaning.Click += new System.EventHandler(this.OnButtonCleanClick);
			// 
			// labelBluetooth
			// 
			this.labelBluetooth.Location = new System.Drawing.Point(57, 180);
			this.labelBluetooth.Name = "labelBluetooth";
			this.labelBluetooth.Size = new System.Drawing.Size(140, 18);
			this.labelBluetooth.Text = "Using JobClock/EX";
			// 
			// buttonBluetooth
			// 
			this.buttonBluetooth.BackColor = System.Drawing.SystemColors.Window;
			this.buttonBluetooth.DrawBorder = true;
			this.buttonBluetooth.FillColor = System.Drawing.SystemColors.Control;
			this.buttonBluetooth.ImageAlignment = System.Drawing.ContentAlignment.TopCenter;
			this.buttonBluetooth.Location = new System.Drawing.Point(3, 165);
			this.buttonBluetooth.Name = "buttonBluetooth";
			this.buttonBluetooth.PushButtonStyle = false;
			this.buttonBluetooth.Size = new System.Drawing.Size(48, 48);
			this.buttonBluetooth.SquareBorder = false;
			this.buttonBluetooth.TabIndex = 4;
			this.buttonBluetooth.Click += new System.EventHandler(this.OnButtonBluetoothClick);
			// 
			// panelControls
			// 
			this.panelControls.Controls.Add(this.labelBluetooth);
			this.panelControls.Controls.Add(this.buttonBluetooth);
			this.panelControls.Controls.Add(this.labelCleaning);
			this.panelControls.Controls.Add(this.labelLights);
			this.panelControls.Controls.Add(this.labelBattery);
			this.panelControls.Controls.Add(this.buttonBattery);
			this.panelControls.Controls.Add(this.buttonLights);
			this.panelControls.Controls.Add(this.buttonCleaning);
			this.panelControls.Location = new System.Drawing.Point(0, 0);
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(205, 215);
			// 
			// labelCleaning
			// 
			this.labelCleaning.Location = new System.Drawing.Point(57, 126);
			this.labelCleaning.Name = "labelCleaning";
			this.labelCleaning.Size = new System.Drawing.Size(140, 18);
			this.labelCleaning.Text = "How to Clean";
			// 
			// labelLights
			// 
			this.labelLights.Location = new System.Drawing.Point(57, 72);
			this.labelLights.Name = "labelLights";
			this.labelLights.Size = new System.Drawing.Size(140, 18);
			this.labelLights.Text = "What the Lights Mean";
			// 
			// labelBattery
			// 
			this.labelBattery.Location = new System.Drawing.Point(57, 19);
			this.labelBattery.Name = "labelBattery";
			this.labelBattery.Size = new System.Drawing.Size(140, 18);
			this.labelBattery.Text = "Changing the Battery";
			// 
			// HelpForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.AutoScrollMargin = new System.Drawing.Size(0, 5);
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.panelControls);
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "HelpForm";
			this.panelControls.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
