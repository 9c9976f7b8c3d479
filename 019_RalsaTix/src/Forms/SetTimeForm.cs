/*
 * Hosts a ChooseTimeWizard that fills the form, and then hands off to the next form or closes. The
 * constructor starts the wizard with the form's menu and with this form as its
 * ContentControlDelegate. When ContentControlClosed is called, the form records the launch time in
 * AppSettings, then either switches FormStack to the form it was given or closes itself. The other
 * delegate callbacks have empty bodies.
 */
namespace RalsaTix.Forms
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using garsaTra.CF.Util;
	using RalsaTix.Controls;

	public class SetTimeForm : System.Windows.Forms.Form, ContentControlDelegate
	{
		/// <summary>
		/// Null means that this form closes itself when the wizard finishes, instead of switching
		/// to another form.
		/// </summary>
		private System.Windows.Forms.Form _nextForm;


		private System.ComponentModel.IContainer components;

		//Controls

		private MainMenu mainMenu;
		private RalsaTix.Controls.ChooseTimeWizard timeWizard;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;

		private delegate void MethodInvoker();

		//----------------------------------------------------------
		public SetTimeForm(System.Windows.Forms.Form nextForm, string caption)
		{
			InitializeComponent();

			// Gives the wizard the form's menu and this form as its ContentControlDelegate, so
			// that the wizard can report back through the callbacks below.
			timeWizard.Start(mainMenu, this);
			_nextForm = nextForm;

			if (components == null) {
				components = new System.ComponentModel.Container();
			}

			// Registers inputPanel in components so that Dispose releases it along with the form.
			components.Add(inputPanel);

			Text = AppSettings.Instance.ApplicationName;

		}

		//----------------------------------------------------------
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		//----------------------------------------------------------
		public void ContentControlClosed(ContentControl sender)
		{
			// Stored before the switch, so the time is saved whichever branch runs.
			AppSettings.Instance.LastLaunchTime = DateTime.Now;

			if (_nextForm != null) {
				// Hands control to FormStack. This form is not closed directly here.
				FormStack.Instance.SwitchForm(_nextForm);
			} else {
				Close();
			}
		}

		/// <summary>
		/// Present only to satisfy ContentControlDelegate, and the wizard's check-for-update, exit
		/// and sync requests are ignored on this form.
		/// </summary>
		public void ContentControlCheckForUpdate()
		{
			//empty body
		}
		public void ContentControlExit()
		{
			//empty body
		}

		public void ContentControlSync()
		{
			//empty body
		}

		//----------------------------------------------------------
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);

			// Positions the wizard within the form's Bounds each time the form resizes.
			Misc.CenterControl(timeWizard, Bounds);
		}

		//----------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//----------------------------------------------------------
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.timeWizard = new RalsaTix.Controls.ChooseTimeWizard();
			this.SuspendLayout();
			// 
			// timeWizard
			// 
			this.timeWizard.Location = new System.Drawing.Point(0, 40);
			this.timeWizard.Name = "timeWizard";
			this.timeWizard.Size = new System.Drawing.Size(240, 165);
			this.timeWizard.TabIndex = 0;
			// 
			// SetTimeForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.timeWizard);
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "SetTimeForm";
			this.ResumeLayout(false);

		}
	}
}
