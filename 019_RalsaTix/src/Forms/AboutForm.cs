/*
 * Shows the program's about box. ShowAboutBox chooses a picture by application mode and pushes a
 * new form onto FormStack. The constructor fills the title, name and version, and hides the
 * picture box when no image came back. OnClosing takes the form off the stack again.
 */
namespace RalsaTix.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using garsaTra.CF.Controls;
	using garsaTra.CF.Util;
	using OpenNETCF.Drawing.Imaging;

	/// <summary>
	/// The program's name, picture and version.
	/// </summary>
	public class AboutForm : Form
	{
		private MainMenu mainMenu;
		private MenuItem menuItemDone;
		private EPictureBox pictureBox;
		private Label labelName;
		private Label labelVersion;

		/// <summary>
		/// The about box of the current mode (PocketClock/GPS or JobClock Reader).
		/// </summary>
		public static void ShowAboutBox()
		{
			// Mode 2 gets the first image name; any other mode value gets the second.
			string imageName = AppSettings.Instance.ApplicationMode == 2 ? "JobClock.Collect.png" : "PocketClock.png";
			IImage image = garsaTra.CF.Images.ImageStore.FetchImage(imageName, Draw.AlphaEnabled);
			FormStack.Instance.ShowForm(new AboutForm(AppSettings.Instance.ApplicationName, image,
				System.Reflection.Assembly.GetExecutingAssembly().GetName().Version));
		}

		public AboutForm(string name, IImage image, Version version)
		{
			InitializeComponent();
			this.Text = name;
			labelName.Text = name;
			labelVersion.Text = "Version " + version;
			if (image != null)
			{
				pictureBox.SetIImage(image, Draw.AlphaEnabled);
			}
			else
			{
				pictureBox.Hide();
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemDone = new System.Windows.Forms.MenuItem();
			this.pictureBox = new garsaTra.CF.Controls.EPictureBox();
			this.labelName = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.mainMenu.MenuItems.Add(this.menuItemDone);
			this.menuItemDone.Text = "Done";
			this.menuItemDone.Click += new System.EventHandler(this.OnMenuItemDoneClick);
			this.pictureBox.Location = new System.Drawing.Point(88, 10);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(64, 64);
			this.labelName.Location = new System.Drawing.Point(3, 84);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(234, 20);
			this.labelName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.labelVersion.Location = new System.Drawing.Point(3, 106);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(234, 20);
			this.labelVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.labelVersion);
			this.Menu = this.mainMenu;
			this.Name = "AboutForm";
			this.ResumeLayout(false);
		}

		private void OnMenuItemDoneClick(object sender, EventArgs e)
		{
			Close();
		}
	}
}
