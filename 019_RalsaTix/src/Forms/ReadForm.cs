/*
 * Provides a modal-style progress screen for a wireless read: a status line, a spinning wait
 * cursor and connection instructions chosen from AppSettings.WirelessRead. The owner reports
 * progress through SetStatus, HideInstructions, HideCancelMenu and CloseNow, each of which
 * marshals itself onto the UI thread, so a worker thread can call them. A Cancel tap only notifies
 * the ReadFormDelegate, and the form stays open until CloseNow is called. A StayAwake is started
 * in the constructor and is stopped and cleared in CloseNow.
 */
namespace RalsaTix.Forms
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Threading;

	using garsaTra.CF.Data;
	using garsaTra.CF.Communication;
	using garsaTra.CF.Util;

	using RalsaTix;
	using OpenNETCF.Net.NetworkInformation;

	/// <summary>
	/// Callback that the owner implements to learn that the user pressed Cancel on a ReadForm.
	/// </summary>
	public interface ReadFormDelegate
	{
		//----------------------------------------------------------
		void OnReadFormCancelled();
	}

	public class ReadForm : System.Windows.Forms.Form
	{
		private StayAwake _stayAwake;

		/// <summary>
		/// May be null, in which case a Cancel tap only changes the labels.
		/// </summary>
		public ReadFormDelegate Delegate;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Panel panelControls;

		private RalsaTix.Controls.EWaitCursor waitCursor;
		private System.Windows.Forms.Label labelInstructions;

		private delegate void MethodInvoker();

		//----------------------------------------------------------
		private void OnMenuItemCancelClick(object sender, EventArgs e)
		{
			// Clears the menu so Cancel cannot be pressed a second time while the cancel is under
			// way.
			Menu.MenuItems.Clear();
			labelStatus.Text = "Cancelling...";
			labelInstructions.Text = "";

			if (Delegate != null)
			{
				Delegate.OnReadFormCancelled();
			}
		}

		//----------------------------------------------------------
		public ReadForm(string message, string title)
		{
			InitializeComponent();

			Text = title;
			
			labelStatus.Text = message;

			MainMenu mm = new MainMenu();
			Menu = mm;

			MenuItem menuItem;

			menuItem = new MenuItem();
			menuItem.Text = "Cancel";
			menuItem.Click += new System.EventHandler(this.OnMenuItemCancelClick);
			mm.MenuItems.Add(menuItem);

			// 0 means IR or Bluetooth, 1 means IR and 2 means Bluetooth. The Bluetooth hint is
			// added under 0 only when the radio is supported and switched on. Any other value
			// leaves the "(Instructions)" placeholder text from InitializeComponent.
			switch (AppSettings.Instance.WirelessRead)
			{
				case 0:
					//IR/BT
					if (Bluetooth.SupportedRadio && Bluetooth.RadioOn)
					{
						labelInstructions.Text = "Align IR port 6 to 9 inches from JobClock, or set JobClock/EX to Bluetooth discovery mode";
						break;
					}
					else
					{
						labelInstructions.Text = "Align IR port 6 to 9 inches from JobClock";
						break;
					}
				case 2:
					//BT
					labelInstructions.Text = "Set JobClock/EX to Bluetooth discovery mode";
					break;
				case 1:
					//IR
					labelInstructions.Text = "Align IR port 6 to 9 inches from JobClock";
					break;
			}

			//start staying awake
			_stayAwake = new StayAwake();
			// Runs for the life of the read and is stopped in CloseNow.
			_stayAwake.Start(true);

		}
		
		//----------------------------------------------------------
		public void HideCancelMenu()
		{
			// When called from another thread, re-enters itself on the UI thread through Invoke
			// and then returns.
			if (InvokeRequired) {
				Invoke(new MethodInvoker(delegate {
					HideCancelMenu();
				}));
				return;
			}
			
			Menu.MenuItems.Clear();

		}

		//----------------------------------------------------------
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			waitCursor.Start();

		}

		//----------------------------------------------------------
		public void CloseNow()
		{
			// Marshals onto the UI thread first, so the StayAwake and the wait cursor are stopped
			// on the thread that owns the form.
			if (InvokeRequired) {
				Invoke(new MethodInvoker(delegate {
					CloseNow();
				}));
				return;
			}

			//stop staying awake
			if (_stayAwake != null)
			{
				_stayAwake.Stop();
				_stayAwake = null;
			}

			waitCursor.Stop();	

			//now close the form
			Close();
		}

		//----------------------------------------------------------
		protected override void OnClosing(CancelEventArgs e)
		{
			// Removes this form from FormStack before the base closing logic runs.
			FormStack.Instance.CloseForm(this);
			base.OnClosing (e);
		}

		//----------------------------------------------------------
		public void SetStatus(object message)
		{
			// Takes object so that it matches the WaitCallback signature used for marshalling. The
			// value must be a string, or null, or the cast below throws.
			if (InvokeRequired) {
				Invoke(new WaitCallback(SetStatus), new object[] { message });
				return;
			}

			labelStatus.Text = (string)message;
		}

		//----------------------------------------------------------
		public void HideInstructions(object state)
		{

			if (InvokeRequired) {
				// The state argument is not used, so any object will do when re-invoking.
				Invoke(new WaitCallback(HideInstructions), new object[] { new Object() });
				return;
			}

			labelInstructions.Hide();
		}

		//----------------------------------------------------------
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);

			// Uses ClientRectangle here, where the other forms use Bounds.
			Misc.CenterControl(panelControls, this.ClientRectangle);
		}

		//----------------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		//----------------------------------------------------------
		private void InitializeComponent()
		{
			this.labelStatus = new System.Windows.Forms.Label();
			this.panelControls = new System.Windows.Forms.Panel();
			this.waitCursor = new RalsaTix.Controls.EWaitCursor();
			this.labelInstructions = new System.Windows.Forms.Label();
			this.panelControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelStatus
			// 
			this.labelStatus.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.labelStatus.Location = new System.Drawing.Point(3, 7);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(228, 20);
			this.labelStatus.Text = "Syncing...";
			this.labelStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// panelControls
			// 
			this.panelControls.Controls.Add(this.labelInstructions);
			this.panelControls.Controls.Add(this.waitCursor);
			this.panelControls.Controls.Add(this.labelStatus);
			this.panelControls.Location = new System.Drawing.Point(3, 101);
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(234, 117);
			// 
			// waitCursor
			// 
			this.waitCursor.BackColor = System.Drawing.SystemColors.Window;
			this.waitCursor.Location = new System.Drawing.Point(95, 29);
			this.waitCursor.Name = "waitCursor";
			this.waitCursor.Size = new System.Drawing.Size(32, 32);
			this.waitCursor.TabIndex = 2;
			// 
			// labelInstructions
			// 
			this.labelInstructions.Location = new System.Drawing.Point(3, 67);
			this.labelInstructions.Name = "labelInstructions";
			this.labelInstructions.Size = new System.Drawing.Size(228, 49);
			this.labelInstructions.Text = "(Instructions)";
			this.labelInstructions.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// ReadForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.ControlBox = false;
			this.Controls.Add(this.panelControls);
			this.Name = "ReadForm";
			this.panelControls.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
