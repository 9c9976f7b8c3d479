namespace RalsaTix.Forms
{
	using System;
	using System.Collections;
	using System.Windows.Forms;

	using garsaTra.CF.Data;
	using garsaTra.CF.Gps;
	using garsaTra.CF.Util;

	/// <summary>
	/// Clocks another employee in or out: the employee, location and cost code are picked with the
	/// chooser, and the punch is recorded with the signed-in employee as its creator.
	/// </summary>
	public class ClockInForForm : Form, ChooserDelegate
	{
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
			FormStack.Instance.ShowForm(chooser);
		}

		private void OnButtonOutClick(object sender, EventArgs e)
		{
			ChooserForm chooser = new ChooserForm();
			chooser.Delegate = this;
			chooser.AddStep(AppModule.EMPLOYEE);
			chooser.Tag = "Out";
			FormStack.Instance.ShowForm(chooser);
		}

		public void OnChooserSelectionComplete(ChooserSelection selection)
		{
			Guid activityGuid = selection.ActivityGuid;
			if (((string)selection.Tag) == "Out")
			{
				activityGuid = Constants.GUID_CLOCK_OUT;
			}
			ArrayList equipmentGuids = new ArrayList();
			if (selection.Equipments != null)
			{
				equipmentGuids.AddRange(selection.Equipments.Keys);
			}
			KnownEvent.InsertNew(null, AppSettings.Instance.EmployeeGuid, selection.EmployeeGuid,
				selection.JobsiteGuid, activityGuid, equipmentGuids, DateTime.Now,
				GpsIntermediateDriver.Instance.GetPositionXml(), Guid.Empty);
			labelResult.Text = String.Format("{0} clocked {1}", selection.EmployeeName,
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
