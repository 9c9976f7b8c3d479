using System;
using System.ComponentModel;
using System.Windows.Forms;
using garsaTra.Common.JobClock;
using garsaTra.Logging;
using garsaTra.Resources;

namespace garsaTra.Communication.JobClock.UI
{
    /// <summary>
    /// Connects to the JobClock chosen in DiscoverDevices and runs one command on it (collect time records, set
    /// the time, read the configuration, or update the firmware), showing the device's progress. The dialog closes
    /// with OK when the command succeeded; the results are kept for UICommands.
    /// </summary>
    public partial class Connect : Form
    {
        CommunicationType _type;
        Commands _command;
        DateTime? _startDate;
        DateTime? _endDate;
        bool _setTime;
        bool _markCollected;
        long _address;
        string _serialNumber;
        string _bootloaderFile = String.Empty;
        Authenticate _authenticate;
        GetConfiguration _getConfiguration;
        TimeRecords _timeRecords;

        private Connect(CommunicationType type, Commands command, long address, string serialNumber)
        {
            this.InitializeComponent();
            this.Icon = Resource.GetIcon(Resources.Icons.Icon.JobClock);
            _type = type;
            _command = command;
            _address = address;
            _serialNumber = serialNumber;
            this.Text = String.Format(this.Text, serialNumber);
        }

        public Connect(CommunicationType type, Commands command, DateTime? startDate, DateTime? endDate, bool setTime, bool markCollected, long address, string serialNumber)
            : this(type, command, address, serialNumber)
        {
            _startDate = startDate;
            _endDate = endDate;
            _setTime = setTime;
            _markCollected = markCollected;
        }

        public Connect(CommunicationType type, Commands command, string bootloaderFile, long address, string serialNumber)
            : this(type, command, address, serialNumber)
        {
            _bootloaderFile = bootloaderFile;
        }

        public Authenticate Authenticated
        {
            get { return _authenticate; }
        }

        public GetConfiguration GetConfiguration
        {
            get { return _getConfiguration; }
        }

        public TimeRecords TimeRecords
        {
            get { return _timeRecords; }
        }

        private void Connect_Shown(object sender, EventArgs e)
        {
            this.worker.RunWorkerAsync();
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            using (Communication jobClock = new Communication(_type))
            {
                jobClock.Status += new CommunicationStatusHandler(this.jobClock_Status);
                this.worker.ReportProgress(0, "Connecting to JobClock " + _serialNumber);
                if (!jobClock.Connect(_address))
                {
                    throw new NoConnectionException("Unable to connect to the JobClock.");
                }

                if (_command == Commands.Bootloader)
                {
                    // The bootloader switches the device itself, so the link is handed over as it is.
                    using (Bootloader bootloader = new Bootloader(jobClock.CommunicationObject, _bootloaderFile))
                    {
                        bootloader.Status += new CommunicationStatusHandler(this.jobClock_Status);
                        e.Result = bootloader.Begin();
                    }
                    return;
                }

                this.worker.ReportProgress(0, "Authenticating");
                _authenticate = jobClock.Authenticate(String.Empty);
                if (!jobClock.Authenticated)
                {
                    throw new NotAuthenticated("The JobClock refused the security code.");
                }

                this.worker.ReportProgress(0, "Reading the configuration");
                _getConfiguration = jobClock.GetConfiguration();

                switch (_command)
                {
                    case Commands.GetUncollectedData:
                        this.worker.ReportProgress(0, String.Format("Collecting {0} time records", jobClock.UncollectedRecords));
                        _timeRecords = jobClock.GetTimeRecords();
                        if (_markCollected)
                        {
                            jobClock.MarkDataCollected();
                        }
                        break;

                    case Commands.GetSpecificData:
                        this.worker.ReportProgress(0, "Collecting time records");
                        _timeRecords = jobClock.GetTimeRecords(_startDate ?? DateTime.Today, _endDate ?? DateTime.Today);
                        break;
                }

                if (_setTime || _command == Commands.SetTime)
                {
                    this.worker.ReportProgress(0, "Setting the date and time");
                    jobClock.SetTime(DateTime.Now);
                }
                e.Result = true;
            }
        }

        private void jobClock_Status(object sender, CommunicationStatusEventArgs e)
        {
            this.worker.ReportProgress(e.Percentage, e.Message);
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.lblStatus.Text = (string)e.UserState;
            if (e.ProgressPercentage >= 0 && e.ProgressPercentage <= 100)
            {
                this.progressBar.Value = e.ProgressPercentage;
            }
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Information(e.Error);
                this.lblStatus.Text = e.Error.Message;
                this.btnClose.Enabled = true;
            }
            else if ((bool)e.Result)
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.btnClose.Enabled = true;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button btnClose;
        private System.ComponentModel.BackgroundWorker worker;

        private void InitializeComponent()
        {
            this.lblStatus = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnClose = new System.Windows.Forms.Button();
            this.worker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 12);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(360, 36);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 52);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(360, 18);
            // 
            // btnClose
            // 
            this.btnClose.Enabled = false;
            this.btnClose.Location = new System.Drawing.Point(292, 80);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 22);
            this.btnClose.Text = "&Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // worker
            // 
            this.worker.WorkerReportsProgress = true;
            this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
            this.worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.worker_ProgressChanged);
            this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
            // 
            // Connect
            // 
            this.ClientSize = new System.Drawing.Size(384, 112);
            this.ControlBox = false;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Connect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "JobClock {0}";
            this.Shown += new System.EventHandler(this.Connect_Shown);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
