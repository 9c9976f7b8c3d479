/*
 * Handles the last step of moving a JobClock between jobsites: it shows the target jobsite and a
 * move time, and the user can change that time through a date picker. Move Now ends the current
 * assignment at the chosen time inside the old jobsite's assignment list. It then creates a new
 * assignment with the same serial number for the new jobsite and saves both jobsites marked edited
 * and unsent. Back rebuilds step 2 from the same assignment and jobsite.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.WindowsCE;
using Microsoft.WindowsCE.Forms;
using garsaTra.CF.Images;
using garsaTra.CF.Util;
using garsaTra.CF.Gps;
using garsaTra.CF.Data;

namespace RalsaTix.Forms
{
	public class MoveFormStep3 : Form, DateTimePickerDelegate
	{
		private AssignedDevice _currentAssignment;
		private Jobsite _currentJobsite;
		private Guid _jobsiteGuid;
		private string _jobsiteName;
		/// <summary>
		/// Time the move takes effect; it starts as the moment the form is built and serves as both
		/// the old assignment's returned date and the new one's issued date.
		/// </summary>
		private DateTime _issuedDate;

		private IContainer components;
		private MainMenu mainMenu;
		private InputPanel inputPanel;
		private Panel panelControls;
		private MenuItem menuItemBack;
		private MenuItem menuItemMove;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelSubtitle;
		private System.Windows.Forms.Label labelStatus;
		private Button buttonDateTime;

		public MoveFormStep3(AssignedDevice currentAssignment, Jobsite currentJobsite, Guid jobsiteGuid, string jobsiteName)
		{
			_currentAssignment = currentAssignment;
			_currentJobsite = currentJobsite;
			_jobsiteGuid = jobsiteGuid;
			_jobsiteName = jobsiteName;

			InitializeComponent();
			this.Text = AppSettings.Instance.ApplicationName;
			if (components == null)
				components = new Container();
			components.Add(inputPanel);

			_issuedDate = DateTime.Now;
			UpdateDateTime();
		}

		private void UpdateDateTime()
		{
			buttonDateTime.Text = _issuedDate.ToString();
			labelStatus.Text = String.Format("The JobClock will be moved to {0} as of {1}", _jobsiteName, _issuedDate);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}
		private void OnResize(object sender, EventArgs e)
		{
			// Keeps the fixed-size panel centered in the form's bounds on every resize.
			Misc.CenterControl(panelControls, this.Bounds);
		}
		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			FormStack.Instance.SwitchForm(new MoveFormStep2(_currentAssignment, _currentJobsite));
		}
		private void OnMenuItemMoveClick(object sender, EventArgs e)
		{
			_currentAssignment.ReturnedDate = _issuedDate;
			// The ended assignment is stored again, flagged edited and unsent, so its returned
			// date stays on the device and goes out with the old jobsite at the next sync.
			_currentAssignment.Status = EntityStatus.Edited;
			// The updated assignment replaces the entry with the same Guid in the list read for
			// the current jobsite, and the whole list is written back; a null list skips the loop.
			System.Collections.ArrayList assignments = AssignedDevice.Get(null, _currentJobsite.Guid);
			for (int i = 0; assignments != null && i < assignments.Count; i++)
			{
				if (((AssignedDevice)assignments[i]).Guid == _currentAssignment.Guid)
					assignments[i] = _currentAssignment;
			}
			AssignedDevice.Set(null, assignments, _currentJobsite.Guid);
			_currentJobsite.SetEditedAndUnsent();
			_currentJobsite.Save(null);

			AssignedDevice newAssignment = new AssignedDevice();

			newAssignment.Status = EntityStatus.Edited;
			newAssignment.Type = AssignedDevice.ASSIGNMENT_TYPE.JOB_CLOCK;
			// A fresh Guid makes this a separate record; only the serial number ties it to the
			// device of the ended assignment.
			newAssignment.Guid = Guid.NewGuid();
			newAssignment.SerialNumber = _currentAssignment.SerialNumber;
			newAssignment.EntityGuid = _jobsiteGuid;
			newAssignment.IssuedDate = _issuedDate;

			Jobsite issuedJobsite = Jobsite.Get(_jobsiteGuid);

			AssignedDevice.Add(null, newAssignment);					
			
			issuedJobsite.SetEditedAndUnsent();

			issuedJobsite.Save(null);

			MessageBox.Show(String.Format("The JobClock has been assigned to {0} as of {1}", _jobsiteName, _issuedDate), "JobClock Reader");
			this.Close();
		}
		private void OnButtonDateTimeClick(object sender, EventArgs e)
		{
			// Yes is the default button; the picker gets this form as its delegate, so the chosen
			// time comes back through OnDateTimePicked.
			DialogResult choice = MessageBox.Show("It is not recommended to change the start time. Are you sure you want to continue?", "JobClock Reader", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1); 
			if(choice == DialogResult.Yes)
				FormStack.Instance.ShowForm(new DateTimePickerForm(this, _issuedDate, _currentAssignment.IssuedDate, DateTime.Now));
		}

		#region DateTimePickerDelegate Members

		public void OnDateTimePicked(object sender, DateTime dateTime)
		{
			// Both the button text and the status line are refreshed, so they show the new time
			// before Move Now is pressed.
			_issuedDate = dateTime;
			UpdateDateTime();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.mainMenu = new MainMenu();
			this.menuItemBack = new MenuItem();
			this.menuItemMove = new MenuItem();
			this.inputPanel = new InputPanel(this.components);
			this.panelControls = new Panel();
			this.buttonDateTime = new Button();
			this.labelStatus = new System.Windows.Forms.Label();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelSubtitle = new System.Windows.Forms.Label();
			this.panelControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemBack);
			this.mainMenu.MenuItems.Add(this.menuItemMove);
			// 
			// menuItemBack
			// 
			this.menuItemBack.Text = "Back";
			this.menuItemBack.Click += new EventHandler(this.OnMenuItemBackClick);
			// 
			// menuItemMove
			// 
			this.menuItemMove.Text = "Move Now";
			this.menuItemMove.Click += new EventHandler(this.OnMenuItemMoveClick);
			// 
			// panelControls
			// 
			this.panelControls.Controls.Add(this.buttonDateTime);
			this.panelControls.Controls.Add(this.labelStatus);
			this.panelControls.Controls.Add(this.labelTitle);
			this.panelControls.Controls.Add(this.labelSubtitle);
			this.panelControls.Location = new Point(0, 53);
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new Size(240, 160);
			// 
			// buttonDateTime
			// 
			this.buttonDateTime.Location = new Point(37, 70);
			this.buttonDateTime.Name = "buttonDateTime";
			this.buttonDateTime.Size = new Size(173, 20);
			this.buttonDateTime.TabIndex = 7;
			this.buttonDateTime.Text = "12/12/09 12:00:00 PM";
			this.buttonDateTime.Click += new EventHandler(this.OnButtonDateTimeClick);
			// 
			// labelStatus
			// 
			this.labelStatus.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.labelStatus.Location = new Point(4, 114);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new Size(233, 45);
			this.labelStatus.Text = "Status";
			this.labelStatus.TextAlign = ContentAlignment.TopCenter;
			// 
			// labelTitle
			// 
			this.labelTitle.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.labelTitle.Location = new Point(0, 0);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new Size(240, 18);
			this.labelTitle.Text = "Move JobClock: Step 3";
			this.labelTitle.TextAlign = ContentAlignment.TopCenter;
			// 
			// labelSubtitle
			// 
			this.labelSubtitle.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.labelSubtitle.Font = new Font("Tahoma", 9F, FontStyle.Bold);
			this.labelSubtitle.Location = new Point(0, 17);
			this.labelSubtitle.Name = "labelSubtitle";
			this.labelSubtitle.Size = new Size(240, 18);
			this.labelSubtitle.Text = "Verify when the JobClock was moved";
			this.labelSubtitle.TextAlign = ContentAlignment.TopCenter;
			// 
			// MoveFormStep3
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.panelControls);
			this.Menu = this.mainMenu;
			this.Name = "MoveFormStep3";
			this.Resize += new EventHandler(this.OnResize);
			this.panelControls.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
