using System;
using System.Windows.Forms;
using garsaTra.Common.JobClock;

namespace garsaTra.Communication.JobClock.UI
{
    /// <summary>
    /// JobClockConnector's Collect panel: downloads the uncollected time records, or those of a date range, from
    /// the JobClock chosen in DiscoverDevices and lists them.
    /// </summary>
    public class CollectTimeRecords : UserControl, IJobClockDownloader
    {
        private CommunicationType _type;

        public CollectTimeRecords(CommunicationType type)
        {
            _type = type;
            this.InitializeComponent();
            this.dtpStart.Value = DateTime.Today;
            this.dtpEnd.Value = DateTime.Today;
        }

        public string ButtonText
        {
            get { return "&Import Time Records"; }
        }

        public void Process()
        {
            using (UICommands commands = new UICommands())
            {
                bool done = this.rbDateRange.Checked
                    ? commands.Process(this.ParentForm, Commands.GetSpecificData, this, Commands.GetSpecificData, this.dtpStart.Value, this.dtpEnd.Value, this.chkSetTime.Checked)
                    : commands.Process(this.ParentForm, Commands.GetUncollectedData, this.chkSetTime.Checked, this.chkMarkCollected.Checked);
                if (done)
                {
                    this.ShowTimeRecords(commands.TimeRecords);
                }
            }
        }

        private void ShowTimeRecords(TimeRecords timeRecords)
        {
            this.lvTimeRecords.Items.Clear();
            if (timeRecords != null)
            {
                foreach (TimeRecord record in timeRecords)
                {
                    this.lvTimeRecords.Items.Add(record.DateTime.ToString("g")).SubItems.Add(record.KeytabSerialNumber);
                }
            }
            this.lblResult.Text = String.Format("{0} time records collected.", this.lvTimeRecords.Items.Count);
        }

        private void rbDateRange_CheckedChanged(object sender, EventArgs e)
        {
            this.dtpStart.Enabled = this.rbDateRange.Checked;
            this.dtpEnd.Enabled = this.rbDateRange.Checked;
            this.chkMarkCollected.Enabled = !this.rbDateRange.Checked;
        }

        #region Windows Form Designer generated code

        private RadioButton rbUncollected;
        private RadioButton rbDateRange;
        private DateTimePicker dtpStart;
        private DateTimePicker dtpEnd;
        private CheckBox chkSetTime;
        private CheckBox chkMarkCollected;
        private ListView lvTimeRecords;
        private Label lblResult;

        private void InitializeComponent()
        {
            this.rbUncollected = new RadioButton();
            this.rbDateRange = new RadioButton();
            this.dtpStart = new DateTimePicker();
            this.dtpEnd = new DateTimePicker();
            this.chkSetTime = new CheckBox();
            this.chkMarkCollected = new CheckBox();
            this.lvTimeRecords = new ListView();
            this.lblResult = new Label();
            this.SuspendLayout();
            this.rbUncollected.Checked = true;
            this.rbUncollected.Location = new System.Drawing.Point(6, 6);
            this.rbUncollected.Size = new System.Drawing.Size(200, 20);
            this.rbUncollected.Text = "New time records";
            this.rbDateRange.Location = new System.Drawing.Point(6, 28);
            this.rbDateRange.Size = new System.Drawing.Size(90, 20);
            this.rbDateRange.Text = "From";
            this.rbDateRange.CheckedChanged += new EventHandler(this.rbDateRange_CheckedChanged);
            this.dtpStart.Enabled = false;
            this.dtpStart.Format = DateTimePickerFormat.Short;
            this.dtpStart.Location = new System.Drawing.Point(100, 28);
            this.dtpStart.Size = new System.Drawing.Size(100, 20);
            this.dtpEnd.Enabled = false;
            this.dtpEnd.Format = DateTimePickerFormat.Short;
            this.dtpEnd.Location = new System.Drawing.Point(210, 28);
            this.dtpEnd.Size = new System.Drawing.Size(100, 20);
            this.chkSetTime.Location = new System.Drawing.Point(6, 52);
            this.chkSetTime.Size = new System.Drawing.Size(200, 20);
            this.chkSetTime.Text = "Set the JobClock's date and time";
            this.chkMarkCollected.Checked = true;
            this.chkMarkCollected.Location = new System.Drawing.Point(210, 52);
            this.chkMarkCollected.Size = new System.Drawing.Size(200, 20);
            this.chkMarkCollected.Text = "Mark as collected";
            this.lvTimeRecords.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvTimeRecords.Columns.Add("Date/Time", 140);
            this.lvTimeRecords.Columns.Add("Keytab", 140);
            this.lvTimeRecords.Location = new System.Drawing.Point(6, 78);
            this.lvTimeRecords.Size = new System.Drawing.Size(404, 120);
            this.lvTimeRecords.View = View.Details;
            this.lblResult.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblResult.Location = new System.Drawing.Point(6, 204);
            this.lblResult.Size = new System.Drawing.Size(404, 20);
            this.Controls.AddRange(new Control[] { this.rbUncollected, this.rbDateRange, this.dtpStart, this.dtpEnd, this.chkSetTime, this.chkMarkCollected, this.lvTimeRecords, this.lblResult });
            this.Size = new System.Drawing.Size(416, 228);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
