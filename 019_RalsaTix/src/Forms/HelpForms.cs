/*
 * Help pages built from one form: HelpTextForm lays out a bold title over a text label and closes
 * on Back. Each subclass only passes its fixed title and text to the protected constructor.
 */
namespace RalsaTix.Forms
{
	using System;
	using System.Windows.Forms;

	using garsaTra.CF.Util;

	/// <summary>
	/// A page of help text with Back (the JobClock help topics that HelpForm and HelpLightsForm open).
	/// </summary>
	public class HelpTextForm : Form
	{
		private MainMenu mainMenu;
		private MenuItem menuItemBack;
		private Label labelTitle;
		private Label labelText;

		/// <summary>
		/// Protected, so a page exists only through a subclass that supplies its text.
		/// </summary>
		protected HelpTextForm(string title, string text)
		{
			InitializeComponent();
			this.Text = AppSettings.Instance.ApplicationName;
			labelTitle.Text = title;
			labelText.Text = text;
		}

		/// <summary>
		/// Removes the page from FormStack before the base close runs, as the other screens do.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.mainMenu.MenuItems.Add(this.menuItemBack);
			this.menuItemBack.Text = "Back";
			this.menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(3, 3);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(234, 20);
			this.labelText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.labelText.Location = new System.Drawing.Point(3, 27);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(234, 238);
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.labelText);
			this.Menu = this.mainMenu;
			this.ResumeLayout(false);
		}

		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			Close();
		}
	}

	/// <summary>
	/// Each subclass is a fixed page with no members of its own; a new topic is another subclass
	/// passing its title and text.
	/// </summary>
	public class HelpBatteryForm : HelpTextForm
	{
		public HelpBatteryForm()
			: base("Battery", "A JobClock whose red light flashes has a low battery. Replace the battery and then collect the JobClock so that its time is set again.")
		{
		}
	}

	public class HelpCleaningForm : HelpTextForm
	{
		public HelpCleaningForm()
			: base("Cleaning", "Wipe the JobClock's touch point and the keytabs with a dry cloth. Dirt on the contacts keeps punches from being recorded.")
		{
		}
	}

	public class HelpBluetoothForm : HelpTextForm
	{
		public HelpBluetoothForm()
			: base("Bluetooth", "Turn Bluetooth on in the device settings and hold the device near the JobClock while it is collected. Choose Bluetooth as the way to read in Preferences.")
		{
		}
	}
}
