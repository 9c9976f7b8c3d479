/*
 * Declares and lays out the Options dialog's controls: three Header panels group cost-code
 * numbering, the date/time format choice and a hidden startup-message section, above the OK and
 * Cancel buttons. Layout is suspended while the children are added and resumed at the end. The
 * event handlers wired up here live in the other half of the class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.Controls;

namespace garsaTra.VKD.UI
{
	public partial class Options
	{
		private Header headerStartUp;
		private RadioButton rbEmployee;
		private TextBox txtCustom;
		private RadioButton rbCustom;
		private Header header1;
		private CheckBox chkAutoNumber;
		private Button btnCancel;
		private Button btnOK;
		private Label lblDelay;
		/// <summary>
		/// Slider for the startup delay with a minimum of 1; Options multiplies its value by 10
		/// when saving and divides by 10 when loading.
		/// </summary>
		private TrackBar tbDelay;
		private Label label1;
		private Header header2;
		private RadioButton rbCustomDateTime;
		private RadioButton rbWindows;
		private Button btnAdvanced;
		private Label label2;
		private Label lblDateExample;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private readonly IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			btnCancel = new Button();
			btnOK = new Button();
			header2 = new Header();
			btnAdvanced = new Button();
			label2 = new Label();
			lblDateExample = new Label();
			rbCustomDateTime = new RadioButton();
			rbWindows = new RadioButton();
			header1 = new Header();
			chkAutoNumber = new CheckBox();
			label1 = new Label();
			headerStartUp = new Header();
			txtCustom = new TextBox();
			rbCustom = new RadioButton();
			lblDelay = new Label();
			rbEmployee = new RadioButton();
			tbDelay = new TrackBar();
			header2.SuspendLayout();
			header1.SuspendLayout();
			headerStartUp.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(tbDelay)).BeginInit();
			SuspendLayout();
			// 
			// btnCancel
			// 
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(407, 311);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(75, 23);
			btnCancel.TabIndex = 2;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.Location = new Point(326, 311);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(75, 23);
			btnOK.TabIndex = 3;
			btnOK.Text = "OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += new EventHandler(btnOK_Click);
			// 
			// header2
			// 
			header2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			header2.BarColor = SystemColors.ControlLight;
			header2.Controls.Add(btnAdvanced);
			header2.Controls.Add(label2);
			header2.Controls.Add(lblDateExample);
			header2.Controls.Add(rbCustomDateTime);
			header2.Controls.Add(rbWindows);
			header2.Heading = "FastTrakker Pro";
			header2.HeadingForeColor = SystemColors.ControlDarkDark;
			header2.Location = new Point(12, 142);
			header2.Name = "header2";
			header2.Padding = new Padding(0, 16, 0, 0);
			header2.Size = new Size(470, 163);
			header2.TabIndex = 4;
			// 
			// btnAdvanced
			// 
			btnAdvanced.Enabled = false;
			btnAdvanced.Location = new Point(54, 97);
			btnAdvanced.Name = "btnAdvanced";
			btnAdvanced.Size = new Size(168, 23);
			btnAdvanced.TabIndex = 12;
			btnAdvanced.Text = "Set Date/Time Format";
			btnAdvanced.UseVisualStyleBackColor = true;
			btnAdvanced.Click += new EventHandler(btnAdvanced_Click);
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new Point(35, 27);
			label2.Name = "label2";
			label2.Size = new Size(124, 13);
			label2.TabIndex = 11;
			label2.Text = "Current date/time format:";
			// 
			// lblDateExample
			// 
			lblDateExample.AutoSize = true;
			lblDateExample.Location = new Point(165, 27);
			lblDateExample.Name = "lblDateExample";
			lblDateExample.Size = new Size(90, 13);
			lblDateExample.TabIndex = 10;
			lblDateExample.Text = "5/13/09 3:29 PM";
			// 
			// rbCustomDateTime
			// 
			rbCustomDateTime.AutoSize = true;
			rbCustomDateTime.Location = new Point(35, 74);
			rbCustomDateTime.Name = "rbCustomDateTime";
			rbCustomDateTime.Size = new Size(161, 17);
			rbCustomDateTime.TabIndex = 3;
			rbCustomDateTime.Text = "Use custom date/time format";
			rbCustomDateTime.UseVisualStyleBackColor = true;
			// 
			// rbWindows
			// 
			rbWindows.AutoSize = true;
			rbWindows.Checked = true;
			rbWindows.Location = new Point(35, 51);
			rbWindows.Name = "rbWindows";
			rbWindows.Size = new Size(171, 17);
			rbWindows.TabIndex = 2;
			rbWindows.TabStop = true;
			rbWindows.Text = "Use Windows date/time format";
			rbWindows.UseVisualStyleBackColor = true;
			rbWindows.CheckedChanged += new EventHandler(rbWindows_CheckedChanged);
			// 
			// header1
			// 
			header1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			header1.BarColor = SystemColors.ControlLight;
			header1.Controls.Add(chkAutoNumber);
			header1.Controls.Add(label1);
			header1.Heading = "Cost Code Sets";
			header1.HeadingForeColor = SystemColors.ControlDarkDark;
			header1.Location = new Point(12, 12);
			header1.Name = "header1";
			header1.Padding = new Padding(0, 16, 0, 0);
			header1.Size = new Size(470, 124);
			header1.TabIndex = 1;
			// 
			// chkAutoNumber
			// 
			chkAutoNumber.AutoSize = true;
			chkAutoNumber.Location = new Point(35, 19);
			chkAutoNumber.Name = "chkAutoNumber";
			chkAutoNumber.Size = new Size(402, 17);
			chkAutoNumber.TabIndex = 2;
			chkAutoNumber.Text = "Automatically add a number to the beginning of each cost code (1., 2., 3., etc...)";
			chkAutoNumber.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			label1.Location = new Point(51, 49);
			label1.Name = "label1";
			label1.Size = new Size(356, 61);
			label1.TabIndex = 3;
			label1.Text = "Automatic numbering can make the FastTrakker easier to navigate.  These numbers may change when the FastTrakker is updated.   They are NOT the same as Cost Code Numbers. ";
			// 
			// headerStartUp
			// 
			headerStartUp.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			headerStartUp.BarColor = SystemColors.ControlLight;
			headerStartUp.Controls.Add(txtCustom);
			headerStartUp.Controls.Add(rbCustom);
			headerStartUp.Controls.Add(lblDelay);
			headerStartUp.Controls.Add(rbEmployee);
			headerStartUp.Controls.Add(tbDelay);
			headerStartUp.Heading = "When {0} Starts Up";
			headerStartUp.HeadingForeColor = SystemColors.ControlDarkDark;
			headerStartUp.Location = new Point(483, 151);
			headerStartUp.Name = "headerStartUp";
			headerStartUp.Padding = new Padding(0, 16, 0, 0);
			headerStartUp.Size = new Size(470, 166);
			headerStartUp.TabIndex = 0;
			headerStartUp.Visible = false;
			// 
			// txtCustom
			// 
			txtCustom.Enabled = false;
			txtCustom.Location = new Point(54, 65);
			txtCustom.MaxLength = 50;
			txtCustom.Name = "txtCustom";
			txtCustom.Size = new Size(262, 20);
			txtCustom.TabIndex = 4;
			// 
			// rbCustom
			// 
			rbCustom.AutoSize = true;
			rbCustom.Location = new Point(35, 42);
			rbCustom.Name = "rbCustom";
			rbCustom.Size = new Size(237, 17);
			rbCustom.TabIndex = 3;
			rbCustom.Text = "Display custom message (50 characters max)";
			rbCustom.UseVisualStyleBackColor = true;
			rbCustom.CheckedChanged += new EventHandler(rbCustom_CheckedChanged);
			// 
			// lblDelay
			// 
			lblDelay.AutoSize = true;
			lblDelay.Location = new Point(32, 97);
			lblDelay.Name = "lblDelay";
			lblDelay.Size = new Size(109, 13);
			lblDelay.TabIndex = 5;
			lblDelay.Text = "Delay ({0} second{1})";
			// 
			// rbEmployee
			// 
			rbEmployee.AutoSize = true;
			rbEmployee.Checked = true;
			rbEmployee.Location = new Point(35, 19);
			rbEmployee.Name = "rbEmployee";
			rbEmployee.Size = new Size(203, 17);
			rbEmployee.TabIndex = 2;
			rbEmployee.TabStop = true;
			rbEmployee.Text = "Display employee and company name";
			rbEmployee.UseVisualStyleBackColor = true;
			// 
			// tbDelay
			// 
			tbDelay.LargeChange = 1;
			tbDelay.Location = new Point(54, 118);
			tbDelay.Minimum = 1;
			tbDelay.Name = "tbDelay";
			tbDelay.Size = new Size(262, 45);
			tbDelay.TabIndex = 6;
			tbDelay.Value = 1;
			tbDelay.ValueChanged += new EventHandler(tbDelay_ValueChanged);
			// 
			// Options
			// 
			AcceptButton = btnOK;
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = SystemColors.Window;
			CancelButton = btnCancel;
			ClientSize = new Size(494, 346);
			Controls.Add(header2);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			Controls.Add(header1);
			Controls.Add(headerStartUp);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "Options";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Options";
			Load += new EventHandler(Options_Load);
			header2.ResumeLayout(false);
			header2.PerformLayout();
			header1.ResumeLayout(false);
			header1.PerformLayout();
			headerStartUp.ResumeLayout(false);
			headerStartUp.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(tbDelay)).EndInit();
			ResumeLayout(false);
		}

		#endregion
	}
}
