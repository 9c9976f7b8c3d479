/*
 * Lets the user choose whether employees clocking in pick a location or cost code from a list, or
 * are clocked in automatically to one default. The form edits the DefaultEntity passed to its
 * constructor in place. The select button clears its Guid and Name, the auto button opens a
 * chooser whose callback fills them, and Save then sets IsActive from whether a Guid is present.
 * UpdateButtons redraws both buttons after each change so the checkmark and captions match the
 * entity's state and kind.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Imaging;
using OpenNETCF.Net;
using OpenNETCF.Net.NetworkInformation;
using RalsaTix;
using OpenNETCF.Drawing.Imaging;
using garsaTra.CF.Images;
using garsaTra.CF.Util;
using garsaTra.CF.Gps;
using garsaTra.CF.Data;

namespace RalsaTix.Forms
{
	public class DefaultsForm : Form, ChooserDelegate
	{
		// Defaults data
		private DefaultEntity _defaultEntity;

		/// <summary>
		/// Checkmark images that UpdateButtons swaps between the two buttons to mark the current
		/// choice.
		/// </summary>
		private OpenNETCF.Drawing.Imaging.IImage _checkedImage;
		private OpenNETCF.Drawing.Imaging.IImage _uncheckedImage;

		#region IDE Managed
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.Label label1;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.Panel panelControls;
		private garsaTra.CF.Controls.EButton buttonSelect;
		private garsaTra.CF.Controls.EButton buttonAuto;
        private garsaTra.CF.Controls.EPanel panelContent;
		#endregion

		public DefaultsForm(DefaultEntity defaultEntity)
		{					  
			InitializeComponent();

			Text = AppSettings.Instance.ApplicationName;

			_defaultEntity = defaultEntity;

			// Load pngs
			LoadImages();

			// Register input panel with the container
			if (components == null) {
				components = new System.ComponentModel.Container();
			}
			// Adding the input panel to components ties its disposal to the Dispose method below.
			components.Add(inputPanel);
		}

		public void OnChooserSelectionComplete(ChooserSelection selection) {

			// Both checks run in turn, so if a selection carries both a jobsite and an activity,
			// the activity's Guid and Name are kept.
			if (selection.JobsiteGuid != Guid.Empty) {
				_defaultEntity.Guid = selection.JobsiteGuid;
				_defaultEntity.Name = selection.JobsiteName;
				UpdateButtons();
			}

			if (selection.ActivityGuid != Guid.Empty) {
				_defaultEntity.Guid = selection.ActivityGuid;
				_defaultEntity.Name = selection.ActivityName;
				UpdateButtons();
			}
		}

		// Load appropriate images
		private void LoadImages() {

			_checkedImage = ImageStore.FetchImage("CheckmarkOn.png", Draw.AlphaEnabled);
			_uncheckedImage = ImageStore.FetchImage("CheckmarkOff.png", Draw.AlphaEnabled);
		}

		private void UpdateButtons() {

			// A non-empty Guid means a default is chosen, so the auto button gets the checkmark
			// and its caption adds the entity's name after a '|'; otherwise the select button is
			// checked. EntityKind Job gets location wording, and any other kind gets cost-code
			// wording.
			if (_defaultEntity.Guid != Guid.Empty) {
				buttonSelect.SetIImage(_uncheckedImage, Draw.AlphaEnabled);
				buttonAuto.SetIImage(_checkedImage, Draw.AlphaEnabled);

				if (_defaultEntity.EntityKind == EntityType.Job) {
					buttonSelect.Text = "Select from a list of locations";
					buttonAuto.Text = "Automatically are clocked into|" + _defaultEntity.Name; 
				} else {
					buttonSelect.Text = "Select from a list of cost codes";
					buttonAuto.Text = "Automatically are clocked in for|" + _defaultEntity.Name; 
				}

			} else {
				buttonSelect.SetIImage(_checkedImage, Draw.AlphaEnabled);
				buttonAuto.SetIImage(_uncheckedImage, Draw.AlphaEnabled);

				if (_defaultEntity.EntityKind == EntityType.Job) {
					buttonSelect.Text = "Select from a list of locations";
					buttonAuto.Text = "Automatically are clocked in";
				} else {
					buttonSelect.Text = "Select from a list of cost codes";
					buttonAuto.Text = "Automatically are clocked in";
				}

			}
			
			buttonSelect.ResetImages();
			buttonSelect.Refresh();

			buttonAuto.ResetImages();
			buttonAuto.Refresh();

		}

		protected override void OnLoad(EventArgs e)
		{  

			// Set the fields
			if (_defaultEntity.IsActive) {
				_defaultEntity.Guid = _defaultEntity.Guid;
				_defaultEntity.Name = _defaultEntity.Name;
			}

			// The buttons are set before the base Load handling runs, so the entity's current
			// state is shown from the start.
			UpdateButtons();

			base.OnLoad (e);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {

			// Removes this form from the shared FormStack before the base closing logic runs,
			// whichever menu item closed it.
			FormStack.Instance.CloseForm(this);

			base.OnClosing (e);
		}

		private void OnMenuItemSaveClick(object sender, EventArgs e) {

			// A default is committed only when a Guid was chosen; an empty Guid turns the default
			// off and clears the name.
			if (_defaultEntity.Guid != Guid.Empty) {

				_defaultEntity.IsActive = true;
				_defaultEntity.Guid = _defaultEntity.Guid;
				_defaultEntity.Name = _defaultEntity.Name;

			} else {

				_defaultEntity.IsActive = false;
				_defaultEntity.Guid = Guid.Empty;
				_defaultEntity.Name = null;

			}

			Close();
		}

		private void OnMenuItemCancelClick(object sender, EventArgs e) {
			Close();
		}

		private void OnButtonSelectClick(object sender, EventArgs e) {
			// Choosing the list option discards any chosen default at once; the default becomes
			// inactive only when Save runs.
			_defaultEntity.Guid = Guid.Empty;
			_defaultEntity.Name = null;
			UpdateButtons();
		}

		private void OnButtonAutoClick(object sender, EventArgs e) {

			// The chooser shows one step for the entity's kind and reports back through
			// OnChooserSelectionComplete, because this form is its delegate.
			ChooserForm chooserForm = new ChooserForm();
			chooserForm.Delegate = this;
			chooserForm.AddStep(_defaultEntity.EntityKind);
			FormStack.Instance.ShowForm(chooserForm);
		}

		private void OnPanelContentResize(object sender, EventArgs e)
		{
			// Runs on each resize of the content panel, so the fixed-size controls panel is
			// repositioned within the new bounds.
			Misc.CenterControl(panelControls, panelContent.Bounds);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemSave = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.panelControls = new System.Windows.Forms.Panel();
            this.buttonAuto = new garsaTra.CF.Controls.EButton();
            this.buttonSelect = new garsaTra.CF.Controls.EButton();
            this.panelContent = new garsaTra.CF.Controls.EPanel();
            this.panelControls.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemSave);
            this.mainMenu.MenuItems.Add(this.menuItemCancel);
            // 
            // menuItemSave
            // 
            this.menuItemSave.Text = "Save";
            this.menuItemSave.Click += new System.EventHandler(this.OnMenuItemSaveClick);
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.OnMenuItemCancelClick);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(3, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(234, 18);
            this.label1.Text = "When clocking in, employees:";
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.buttonAuto);
            this.panelControls.Controls.Add(this.buttonSelect);
            this.panelControls.Controls.Add(this.label1);
            this.panelControls.Location = new System.Drawing.Point(0, 58);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(240, 130);
            // 
            // buttonAuto
            // 
            this.buttonAuto.BackColor = System.Drawing.SystemColors.Window;
            this.buttonAuto.DrawBorder = true;
            this.buttonAuto.FillColor = System.Drawing.Color.White;
            this.buttonAuto.ImageAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.buttonAuto.Location = new System.Drawing.Point(7, 83);
            this.buttonAuto.Name = "buttonAuto";
            this.buttonAuto.PushButtonStyle = false;
            this.buttonAuto.Size = new System.Drawing.Size(226, 39);
            this.buttonAuto.SquareBorder = false;
            this.buttonAuto.TabIndex = 29;
            this.buttonAuto.Click += new System.EventHandler(this.OnButtonAutoClick);
            // 
            // buttonSelect
            // 
            this.buttonSelect.BackColor = System.Drawing.SystemColors.Window;
            this.buttonSelect.DrawBorder = true;
            this.buttonSelect.FillColor = System.Drawing.Color.White;
            this.buttonSelect.ImageAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.buttonSelect.Location = new System.Drawing.Point(7, 38);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.PushButtonStyle = false;
            this.buttonSelect.Size = new System.Drawing.Size(226, 39);
            this.buttonSelect.SquareBorder = false;
            this.buttonSelect.TabIndex = 26;
            this.buttonSelect.Click += new System.EventHandler(this.OnButtonSelectClick);
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.panelControls);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(240, 268);
            this.panelContent.Resize += new System.EventHandler(this.OnPanelContentResize);
            // 
            // DefaultsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "DefaultsForm";
            this.Text = "";
            this.panelControls.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
    }
}
