/*
 * Records in or out punches on behalf of other employees or crews. Each button opens the chooser
 * with this form as its delegate, and the completed selection is kept in _selection. That
 * selection is either punched at once or, for a crew with confirmation on, handed to
 * CrewConfirmForm, whose answer comes back through updateDelegateUpdate. Punch writes one known
 * event per employee with the signed-in employee as creator, re-sorts the events and reports the
 * result in labelResult.
 */
namespace RalsaTix.Forms
{
	using System;
	using System.Collections;
	using System.Windows.Forms;

	using garsaTra.CF.Data;
	using garsaTra.CF.Gps;
	using garsaTra.CF.Util;

	/// <summary>
	/// Clocks another employee or a whole crew in or out: the employee (or crew), location and cost
	/// code are picked with the chooser, and the punch is recorded with the signed-in employee as its
	/// creator. A crew is confirmed member by member first where ShowCrewConfirmation is set.
	/// </summary>
	public class ClockInForForm : Form, ChooserDelegate, UpdateDelegate
	{
		/// <summary>
		/// Set by OnChooserSelectionComplete and read later by PunchCrew and Punch, so the crew
		/// confirmation callback acts on the chooser result kept here.
		/// </summary>
		private ChooserSelection _selection;
		private MainMenu mainMenu;
		private MenuItem menuItemBack;
		private Button buttonIn;
		private Button buttonOut;
		private Label labelResult;

		public ClockInForForm()
		{
			InitializeComponent();
			this.Text = AppSettings.Instance.ApplicationName;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		private void OnButtonInClick(object sender, EventArgs e)
		{
			ChooserForm chooser = new ChooserForm();
			chooser.Delegate = this;
			chooser.AddStep(AppModule.EMPLOYEE);
			chooser.AddStep(AppModule.JOBSITE);
			chooser.AddStep(AppModule.ACTIVITY);
			chooser.AllowChooseGroup = true;
			FormStack.Instance.ShowForm(chooser);
		}

		private void OnButtonOutClick(object sender, EventArgs e)
		{
			ChooserForm chooser = new ChooserForm();
			chooser.Delegate = this;
			chooser.AddStep(AppModule.EMPLOYEE);
			// The out chooser asks only for an employee; a selection Tag of "Out" is what Punch
			// and the crew confirmation test to choose the clock-out activity.
			chooser.Tag = "Out";
			chooser.AllowChooseGroup = true;
			FormStack.Instance.ShowForm(chooser);
		}

		public void OnChooserSelectionComplete(ChooserSelection selection)
		{
			_selection = selection;
			// A chosen crew of employees is punched member by member; the early return keeps the
			// single-employee punch below from also running.
			if (selection.GroupGuid != Guid.Empty && selection.GroupKind == AppModule.EMPLOYEE)
			{
				if (AppSettings.Instance.ShowCrewConfirmation)
				{
					FormStack.Instance.ShowForm(new CrewConfirmForm(((string)selection.Tag) != "Out",
						selection.GroupName, selection.GroupGuid, this));
				}
				else
				{
					// With no confirmation the exception list is empty, so every member of the
					// group is punched.
					PunchCrew(new ArrayList());
				}
				return;
			}
			Punch(new ArrayList(new Guid[] { selection.EmployeeGuid }), selection.EmployeeName);
		}

		/// <summary>
		/// CrewConfirmForm's result: the crew members left unticked are not punched.
		/// </summary>
		public void updateDelegateUpdate(object sender, object obj)
		{
			PunchCrew(((CrewConfirmForm.CrewConfirmResult)obj).ExceptionList);
		}

		private void PunchCrew(ArrayList exceptions)
		{
			ArrayList employeeGuids = new ArrayList();
			foreach (Employee employee in DataContext.Instance.FetchGroupWithGuid(_selection.GroupGuid).BasicEntities)
			{
				if (!exceptions.Contains(employee.Guid))
				{
					employeeGuids.Add(employee.Guid);
				}
			}
			Punch(employeeGuids, _selection.GroupName);
		}

		private void Punch(ArrayList employeeGuids, string name)
		{
			Guid activityGuid = _selection.ActivityGuid;
			if (((string)_selection.Tag) == "Out")
			{
				activityGuid = Constants.GUID_CLOCK_OUT;
			}
			ArrayList equipmentGuids = new ArrayList();
			if (_selection.Equipments != null)
			{
				equipmentGuids.AddRange(_selection.Equipments.Keys);
			}
			foreach (Guid employeeGuid in employeeGuids)
			{
				KnownEvent.InsertNew(null, AppSettings.Instance.EmployeeGuid, employeeGuid,
					_selection.JobsiteGuid, activityGuid, equipmentGuids, DateTime.Now,
					GpsIntermediateDriver.Instance.GetPositionXml(), Guid.Empty);
			}
			// Newest first again, as ClockMeInForm keeps the list after its punch: Who's Here reads each
			// employee's latest event first.
			DataContext.Instance.SortEntity("KnownEvent");
			labelResult.Text = String.Format("{0} clocked {1}", name,
				activityGuid == Constants.GUID_CLOCK_OUT ? "out" : "in");
		}

		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			Close();
		}

		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.buttonIn = new System.Windows.Forms.Button();
			this.buttonOut = new System.Windows.Forms.Button();
			this.labelResult = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.mainMenu.MenuItems.Add(this.menuItemBack);
			this.menuItemBack.Text = "Back";
			this.menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
			this.buttonIn.Location = new System.Drawing.Point(20, 20);
			this.buttonIn.Name = "buttonIn";
			this.buttonIn.Size = new System.Drawing.Size(200, 40);
			this.buttonIn.Text = "Clock in for...";
			this.buttonIn.Click += new System.EventHandler(this.OnButtonInClick);
			this.buttonOut.Location = new System.Drawing.Point(20, 70);
			this.buttonOut.Name = "buttonOut";
			this.buttonOut.Size = new System.Drawing.Size(200, 40);
			this.buttonOut.Text = "Clock out for...";
			this.buttonOut.Click += new System.EventHandler(this.OnButtonOutClick);
			this.labelResult.Location = new System.Drawing.Point(3, 124);
			this.labelResult.Name = "labelResult";
			this.labelResult.Size = new System.Drawing.Size(234, 40);
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.buttonIn);
			this.Controls.Add(this.buttonOut);
			this.Controls.Add(this.labelResult);
			this.Menu = this.mainMenu;
			this.Name = "ClockInForForm";
			this.ResumeLayout(false);
		}
	}
}
