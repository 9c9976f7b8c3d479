/*
 * Second screen of moving a clock to another location. It keeps the current assignment and
 * location only to pass them on, shows the current location in its title, and opens the chooser
 * for a single location. The chosen guid and name go to MoveFormStep3, which replaces this screen
 * on FormStack.
 */
namespace RalsaTix.Forms
{
	using System;
	using System.Windows.Forms;

	using garsaTra.CF.Data;
	using garsaTra.CF.Util;

	/// <summary>
	/// Second step of moving a JobClock: the new location is picked with the chooser, then step 3
	/// sets the date of the move.
	/// </summary>
	public class MoveFormStep2 : Form, ChooserDelegate
	{
		private AssignedDevice _currentAssignment;
		private Jobsite _currentJobsite;

		private MainMenu mainMenu;
		private MenuItem menuItemBack;
		private Label labelTitle;
		private Button buttonChoose;

		public MoveFormStep2(AssignedDevice currentAssignment, Jobsite currentJobsite)
		{
			_currentAssignment = currentAssignment;
			_currentJobsite = currentJobsite;
			InitializeComponent();
			this.Text = AppSettings.Instance.ApplicationName;
			// Without a current location, the default title set in InitializeComponent stays.
			if (currentJobsite != null)
			{
				labelTitle.Text = "Move the JobClock from " + currentJobsite.TitleSingle + " to:";
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		private void OnButtonChooseClick(object sender, EventArgs e)
		{
			ChooserForm chooser = new ChooserForm();
			chooser.Delegate = this;
			chooser.AddStep(ChooserStep.Jobsite);
			FormStack.Instance.ShowForm(chooser);
		}

		public void OnChooserSelectionComplete(ChooserSelection selection)
		{
			// Only the chosen location's guid and name travel on, together with the unchanged
			// assignment and old location.
			FormStack.Instance.SwitchForm(new MoveFormStep3(_currentAssignment, _currentJobsite, selection.JobsiteGuid, selection.JobsiteName));
		}

		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			Close();
		}

		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.labelTitle = new System.Windows.Forms.Label();
			this.buttonChoose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.mainMenu.MenuItems.Add(this.menuItemBack);
			this.menuItemBack.Text = "Back";
			this.menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
			this.labelTitle.Location = new System.Drawing.Point(3, 10);
			this.labelTitle.Size = new System.Drawing.Size(234, 36);
			this.labelTitle.Text = "Move the JobClock to:";
			this.buttonChoose.Location = new System.Drawing.Point(20, 56);
			this.buttonChoose.Name = "buttonChoose";
			this.buttonChoose.Size = new System.Drawing.Size(200, 40);
			this.buttonChoose.Text = "Choose a location";
			this.buttonChoose.Click += new System.EventHandler(this.OnButtonChooseClick);
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.buttonChoose);
			this.Menu = this.mainMenu;
			this.Name = "MoveFormStep2";
			this.ResumeLayout(false);
		}
	}
}
