/*
 * Asks for a date range and starts a recollect of time records through ReaderThread, using this
 * form as the ReaderThreadDelegate for the result. The combo box picks the last 7 days, the last
 * 30 days or a custom range, and its handler keeps _minDate and _maxDate current. The custom range
 * is read from the two pickers only when Recollect is tapped. Both menu actions first collapse any
 * open picker drop-down and do nothing more on that tap. The result is written back to the status
 * and battery labels on the UI thread.
 */
namespace RalsaTix.Forms
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using garsaTra.CF.Util;
	using garsaTra.CF.Communication;
	using RalsaTix.Controls;
	using Resco.Controls.OutlookControls;

	public class RecollectForm : System.Windows.Forms.Form, ReaderThreadDelegate
	{
		private System.ComponentModel.IContainer components;

		private MainMenu mainMenu;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.MenuItem menuItemBack;
		private System.Windows.Forms.Panel panelControls;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.MenuItem menuItemRecollect;
		private System.Windows.Forms.Panel panelDateRange;
		private System.Windows.Forms.ComboBox comboBox;
		private TouchDateTimePicker pickerStart;
		private TouchDateTimePicker pickerStop;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelBattery;
		
		/// <summary>
		/// Both dates start at MinValue. OnLoad replaces them by selecting combo index 0.
		/// </summary>
		private DateTime _minDate = DateTime.MinValue;
		private DateTime _maxDate = DateTime.MinValue;

		private delegate void MethodInvoker();

		//----------------------------------------------------------
		public RecollectForm()
		{
			InitializeComponent();
			Text = AppSettings.Instance.ApplicationName;

			if (components == null)
			{
				components = new System.ComponentModel.Container();
			}

			// Registers inputPanel in components so that Dispose releases it along with the form.
			components.Add(inputPanel);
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
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.menuItemRecollect = new System.Windows.Forms.MenuItem();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.panelControls = new System.Windows.Forms.Panel();
			this.panelDateRange = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.pickerStop = new Resco.Controls.OutlookControls.TouchDateTimePicker();
			this.pickerStart = new Resco.Controls.OutlookControls.TouchDateTimePicker();
			this.comboBox = new System.Windows.Forms.ComboBox();
			this.labelStatus = new System.Windows.Forms.Label();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelBattery = new System.Windows.Forms.Label();
			this.panelControls.SuspendLayout();
			this.panelDateRange.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemBack);
			this.mainMenu.MenuItems.Add(this.menuItemRecollect);
			// 
			// menuItemBack
			// 
			this.menuItemBack.Text = "Back";
			this.menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
			// 
			// menuItemRecollect
			// 
			this.menuItemRecollect.Text = "Recollect";
			this.menuItemRecollect.Click += new System.EventHandler(this.OnMenuItemRecollectClick);
			// 
			// panelControls
			// 
			this.panelControls.Controls.Add(this.labelBattery);
			this.panelControls.Controls.Add(this.panelDateRange);
			this.panelControls.Controls.Add(this.comboBox);
			this.panelControls.Controls.Add(this.labelStatus);
			this.panelControls.Controls.Add(this.labelTitle);
			this.panelControls.Location = new System.Drawing.Point(0, 48);
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(240, 165);
			// 
			// panelDateRange
			// 
			this.panelDateRange.Controls.Add(this.label2);
			this.panelDateRange.Controls.Add(this.label1);
			this.panelDateRange.Controls.Add(this.pickerStop);
			this.panelDateRange.Controls.Add(this.pickerStart);
			this.panelDateRange.Location = new System.Drawing.Point(49, 114);
			this.panelDateRange.Name = "panelDateRange";
			this.panelDateRange.Size = new System.Drawing.Size(139, 50);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(1, 29);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(37, 20);
			this.label2.Text = "To:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(1, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(37, 20);
			this.label1.Text = "From:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pickerStop
			// 
			this.pickerStop.ActualItemForeColor = System.Drawing.Color.FromArgb(33, 88, 255);
			this.pickerStop.BackColor = System.Drawing.SystemColors.Window;
			this.pickerStop.BackColorOfCalendar = System.Drawing.Color.FromArgb(31, 37, 44);
			this.pickerStop.CalendarColorWindowFrame = System.Drawing.Color.FromArgb(31, 37, 44);
			this.pickerStop.DatePickerSize = new System.Drawing.Size(214, 179);
			this.pickerStop.DefaultTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
			this.pickerStop.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.pickerStop.Format = Resco.Controls.OutlookControls.DateTimePickerFormat.Custom;
			this.pickerStop.InvertedTextColor = System.Drawing.Color.White;
			this.pickerStop.Location = new System.Drawing.Point(41, 25);
			this.pickerStop.Name = "pickerStop";
			this.pickerStop.ShowFocus = false;
			this.pickerStop.ShowNone = false;
			this.pickerStop.Size = new System.Drawing.Size(94, 25);
			this.pickerStop.TabIndex = 37;
			this.pickerStop.TimePickerSize = new System.Drawing.Size(164, 120);
			this.pickerStop.TodayText = "Today";
			// 
			// pickerStart
			// 
			this.pickerStart.ActualItemForeColor = System.Drawing.Color.FromArgb(33, 88, 255);
			this.pickerStart.BackColor = System.Drawing.SystemColors.Window;
			this.pickerStart.BackColorOfCalendar = System.Drawing.Color.FromArgb(31, 37, 44);
			this.pickerStart.CalendarColorWindowFrame = System.Drawing.Color.FromArgb(31, 37, 44);
			this.pickerStart.DatePickerSize = new System.Drawing.Size(214, 179);
			this.pickerStart.DefaultTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
			this.pickerStart.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.pickerStart.Format = Resco.Controls.OutlookControls.DateTimePickerFormat.Custom;
			this.pickerStart.InvertedTextColor = System.Drawing.Color.White;
			this.pickerStart.Location = new System.Drawing.Point(41, 0);
			this.pickerStart.Name = "pickerStart";
			this.pickerStart.ShowFocus = false;
			this.pickerStart.ShowNone = false;
			this.pickerStart.Size = new System.Drawing.Size(94, 25);
			this.pickerStart.TabIndex = 36;
			this.pickerStart.TimePickerSize = new System.Drawing.Size(164, 120);
			this.pickerStart.TodayText = "Today";
			// 
			// comboBox
			// 
			this.comboBox.Items.Add("Recollect Last 7 Days");
			this.comboBox.Items.Add("Recollect Last 30 Days");
			this.comboBox.Items.Add("Choose Date Range");
			this.comboBox.Location = new System.Drawing.Point(32, 89);
			this.comboBox.Name = "comboBox";
			this.comboBox.Size = new System.Drawing.Size(177, 22);
			this.comboBox.TabIndex = 2;
			this.comboBox.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxSelectedIndexChanged);
			// 
			// labelStatus
			// 
			this.labelStatus.Location = new System.Drawing.Point(13, 24);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(218, 42);
			this.labelStatus.Text = "This will recollect time records for a given date range. This should only be done" +
    " when absolutely necessary.";
			this.labelStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(0, 2);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(240, 20);
			this.labelTitle.Text = "Emergency Recollect";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelBattery
			// 
			this.labelBattery.Location = new System.Drawing.Point(11, 69);
			this.labelBattery.Name = "labelBattery";
			this.labelBattery.Size = new System.Drawing.Size(218, 18);
			this.labelBattery.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// RecollectForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.panelControls);
			this.Menu = this.mainMenu;
			this.Name = "RecollectForm";
			this.Resize += new System.EventHandler(this.OnResize);
			this.panelControls.ResumeLayout(false);
			this.panelDateRange.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		//----------------------------------------------------------
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			// Setting the index raises SelectedIndexChanged, which fills in the 7-day range before
			// the picker panel is hidden.
			comboBox.SelectedIndex = 0;
			panelDateRange.Visible = false;
		}

		//----------------------------------------------------------
		public void OnReaderThreadComplete(int responseCode, string message, string jobClockSerialNumber, bool batteryOk, int recordsCollected)
		{
			//update the page
			//it seems like this method would run on the UI thread, but it doesn't
			MethodInvoker updateStatus = delegate()
			{
				CollectPanel.UpdateStatusLabel(labelStatus, labelBattery, responseCode, message, batteryOk);
			};

			// Invoke blocks the reader thread until the labels have been updated. responseCode,
			// message and batteryOk are handed to CollectPanel, while jobClockSerialNumber and
			// recordsCollected are not used here.
			Invoke(new MethodInvoker(updateStatus));
		}
		
		//----------------------------------------------------------
		protected override void OnClosing(CancelEventArgs e)
		{
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		//----------------------------------------------------------
		private bool HidePickers()
		{

			// Returns true only when the range panel is visible and at least one drop-down was
			// open, so the caller can swallow that tap.
			bool hidden = false;

			if (panelDateRange.Visible)
			{
				//If the user pressed the back button and the drop down is active, the form will close, which is tremendously embarrassing for everyone.
				//See case 25092.
				//Prevent this undemocratic outcome by collapsing the drop downs if necessary.

				hidden = false;

				if (pickerStart.DropDownVisible || pickerStop.DropDownVisible)
				{
					hidden = true;
				}

				if (pickerStart.DropDownVisible)
				{
					pickerStart.DropDownVisible = false;
				}

				if (pickerStop.DropDownVisible)
				{
					pickerStop.DropDownVisible = false;
				}
			}

			return hidden;
		}

		//----------------------------------------------------------
		private void OnMenuItemBackClick(object sender, System.EventArgs e)
		{
			// A tap that only collapses a picker leaves the form open.
			if (HidePickers())
			{
				return;
			}

			Close();
		}

		//----------------------------------------------------------
		private void OnResize(object sender, System.EventArgs e)
		{
			Misc.CenterControl(panelControls, Bounds);
		}
		//----------------------------------------------------------
		private void OnMenuItemRecollectClick(object sender, System.EventArgs e)
		{

			if (HidePickers())
			{
				return;
			}

			// Index 2 takes its dates from the pickers. Indexes 0 and 1 keep the dates computed in
			// OnComboBoxSelectedIndexChanged, which were fixed when that item was selected rather
			// than at this tap.
			if (comboBox.SelectedIndex == 2)  //custom range
			{
				_minDate = pickerStart.Value;
				_maxDate = pickerStop.Value;
			}

			// Equal dates are accepted. The comparison includes the time of day carried by the
			// DateTime values.
			if(_minDate > _maxDate)
			{
				MessageBox.Show("The start date must be earlier than, or the same as, the stop date", AppSettings.Instance.ApplicationName);
				return;
			}
			
			// Returns without a message when CollectPanel.CommsOkay fails, leaving any notice to
			// that method.
			if (!CollectPanel.CommsOkay()) return;

			ReaderThread.Show(this, 1, _minDate, _maxDate);

		}

		//----------------------------------------------------------
		private void OnComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch (comboBox.SelectedIndex)
			{
				case 0:
					panelDateRange.Hide();
					// 7 days back from now, so with now at 10:00 the range starts at 10:00 seven
					// days earlier, not at midnight.
					_minDate = DateTime.Now - new TimeSpan(7, 0, 0, 0, 0);
					_maxDate = DateTime.Now;
					break;
				case 1:
					panelDateRange.Hide();
					_minDate = DateTime.Now - new TimeSpan(30, 0, 0, 0, 0);
					_maxDate = DateTime.Now;
					break;
				case 2:
					//custom
					_minDate = DateTime.Now - new TimeSpan(7, 0, 0, 0, 0);
					_maxDate = DateTime.Now;
					pickerStart.Value = _minDate;
					pickerStop.Value = _maxDate;
					panelDateRange.Show();
					break;
			}
		}	
	}
}
