/*
 * Edits the sync account and GPS preference held in AppSettings. The constructor copies the
 * current values into the fields. Done stores them back, passing blank text through
 * Misc.NullIfEmpty, and writes the settings, while Cancel closes without changing them. The fields
 * are protected so SettingsJrForm can hide the GPS check box.
 */
namespace RalsaTix.Forms
{
	using System;
	using System.Windows.Forms;

	using garsaTra.CF.Util;

	/// <summary>
	/// Preferences: the Cloud Service account this device syncs with (email, password, device
	/// name) and, in PocketClock/GPS mode, whether punches carry the GPS position. Done writes them.
	/// </summary>
	public class SettingsPkForm : Form
	{
		private MainMenu mainMenu;
		private MenuItem menuItemCancel;
		private MenuItem menuItemDone;
		private Label labelEmail;
		private Label labelPassword;
		private Label labelNickname;
		protected TextBox textBoxEmail;
		protected TextBox textBoxPassword;
		protected TextBox textBoxNickname;
		protected CheckBox checkBoxUseGps;

		public SettingsPkForm()
		{
			InitializeComponent();
			this.Text = AppSettings.Instance.ApplicationName;
			textBoxEmail.Text = AppSettings.Instance.Email;
			textBoxPassword.Text = AppSettings.Instance.Password;
			textBoxNickname.Text = AppSettings.Instance.DeviceNickname;
			checkBoxUseGps.Checked = AppSettings.Instance.UseGps;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		private void OnMenuItemDoneClick(object sender, EventArgs e)
		{
			// The form's values replace the settings in memory first; Write then stores them all
			// at once.
			AppSettings.Instance.Email = Misc.NullIfEmpty(textBoxEmail.Text);
			AppSettings.Instance.Password = Misc.NullIfEmpty(textBoxPassword.Text);
			AppSettings.Instance.DeviceNickname = Misc.NullIfEmpty(textBoxNickname.Text);
			AppSettings.Instance.UseGps = checkBoxUseGps.Checked;
			AppSettings.Instance.Write();
			Close();
		}

		private void OnMenuItemCancelClick(object sender, EventArgs e)
		{
			Close();
		}

		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.menuItemDone = new System.Windows.Forms.MenuItem();
			this.labelEmail = new System.Windows.Forms.Label();
			this.labelPassword = new System.Windows.Forms.Label();
			this.labelNickname = new System.Windows.Forms.Label();
			this.textBoxEmail = new System.Windows.Forms.TextBox();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.textBoxNickname = new System.Windows.Forms.TextBox();
			this.checkBoxUseGps = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			this.mainMenu.MenuItems.Add(this.menuItemCancel);
			this.mainMenu.MenuItems.Add(this.menuItemDone);
			this.menuItemCancel.Text = "Cancel";
			this.menuItemCancel.Click += new System.EventHandler(this.OnMenuItemCancelClick);
			this.menuItemDone.Text = "Done";
			this.menuItemDone.Click += new System.EventHandler(this.OnMenuItemDoneClick);
			this.labelEmail.Location = new System.Drawing.Point(3, 6);
			this.labelEmail.Size = new System.Drawing.Size(234, 18);
			this.labelEmail.Text = "Cloud Service email";
			this.textBoxEmail.Location = new System.Drawing.Point(3, 26);
			this.textBoxEmail.Name = "textBoxEmail";
			this.textBoxEmail.Size = new System.Drawing.Size(234, 21);
			this.labelPassword.Location = new System.Drawing.Point(3, 52);
			this.labelPassword.Size = new System.Drawing.Size(234, 18);
			this.labelPassword.Text = "Password";
			this.textBoxPassword.Location = new System.Drawing.Point(3, 72);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(234, 21);
			this.labelNickname.Location = new System.Drawing.Point(3, 98);
			this.labelNickname.Size = new System.Drawing.Size(234, 18);
			this.labelNickname.Text = "Device name";
			this.textBoxNickname.Location = new System.Drawing.Point(3, 118);
			this.textBoxNickname.Name = "textBoxNickname";
			this.textBoxNickname.Size = new System.Drawing.Size(234, 21);
			this.checkBoxUseGps.Location = new System.Drawing.Point(3, 148);
			this.checkBoxUseGps.Name = "checkBoxUseGps";
			this.checkBoxUseGps.Size = new System.Drawing.Size(234, 20);
			this.checkBoxUseGps.Text = "Record GPS position";
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.labelEmail);
			this.Controls.Add(this.textBoxEmail);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.labelNickname);
			this.Controls.Add(this.textBoxNickname);
			this.Controls.Add(this.checkBoxUseGps);
			this.Menu = this.mainMenu;
			this.Name = "SettingsPkForm";
			this.ResumeLayout(false);
		}
	}

	/// <summary>
	/// Preferences in JobClock Reader mode: the same account, no GPS.
	/// </summary>
	public class SettingsJrForm : SettingsPkForm
	{
		public SettingsJrForm()
		{
			// The base constructor has already loaded the check box from UseGps, so the hidden box
			// keeps that value and Done writes it back unchanged.
			checkBoxUseGps.Hide();
		}
	}
}
