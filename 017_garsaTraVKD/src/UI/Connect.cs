/*
 * Runs one device command on a BackgroundWorker while a modal dialog shows the device's status
 * messages and progress, then closes with a DialogResult that reports the outcome. The worker
 * starts only once the form is shown. It opens a FastTrakker VKD, forwards the device's Status
 * events as progress reports and stores the boolean from Process as its Result. The completion
 * handler runs on the UI thread and maps an exception to Abort, a pending cancel to Cancel and the
 * result to OK or Abort. After the dialog closes, the caller reads the configuration and collected
 * time records through the properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.Common;
using garsaTra.EntityFramework.Entities;
using garsaTra.Logging;

namespace garsaTra.VKD.UI
{
    /// <summary>
    /// Runs one device command (read the configuration, load the cost codes, read the sessions or
    /// update the firmware) on a worker while it shows the device's status. OK when the command
    /// succeeded, Abort when it failed; Cancel stops a cost-code upload between steps.
    /// </summary>
    public class Connect : Form
    {
        private readonly Commands _command;
        private readonly uint _serialNumber;
        private readonly Guid _holderGUID;
        private readonly List<VKDGroupActivity> _vkdGroupActivity;
        private readonly BackgroundWorker _worker = new BackgroundWorker();
        /// <summary>
        /// Collects the records of every session in reading order across the whole GetTimeRecords
        /// loop.
        /// </summary>
        private readonly garsaTra.Common.JobClock.TimeRecords _timeRecords = new garsaTra.Common.JobClock.TimeRecords();
        /// <summary>
        /// Written on the worker thread by Process. It stays null on the bootloader path, which
        /// returns before the configuration is read.
        /// </summary>
        private GetConfiguration _getConfiguration = null;
        private Label lblStatus;
        private ProgressBar progressBar;
        private Button btnCancel;

        /// <summary>
        /// Serial 0, an empty holder and no activity list are fine here, because Process uses those
        /// three values only for AddActivities.
        /// </summary>
        public Connect(Commands Command)
            : this(Command, 0, Guid.Empty, null)
        {
        }

        public Connect(Commands Command, uint SerialNumber, Guid HolderGUID, List<VKDGroupActivity> VKDGroupActivity)
        {
            _command = Command;
            _serialNumber = SerialNumber;
            _holderGUID = HolderGUID;
            _vkdGroupActivity = VKDGroupActivity;

            InitializeComponent();

            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += _worker_DoWork;
            _worker.ProgressChanged += _worker_ProgressChanged;
            _worker.RunWorkerCompleted += _worker_RunWorkerCompleted;
        }

        /// <summary>
        /// The configuration read at the start of the command; null when no device answered.
        /// </summary>
        public GetConfiguration GetConfiguration
        {
            get { return _getConfiguration; }
        }

        /// <summary>
        /// The time records of every session read by GetTimeRecords.
        /// </summary>
        public garsaTra.Common.JobClock.TimeRecords TimeRecords
        {
            get { return _timeRecords; }
        }

        /// <summary>
        /// The caption is the command's enum name. With ControlBox off, Cancel is the only close
        /// control the user has while the worker runs.
        /// </summary>
        private void InitializeComponent()
        {
            lblStatus = new Label();
            progressBar = new ProgressBar();
            btnCancel = new Button();
            SuspendLayout();

            lblStatus.Location = new Point(12, 12);
            lblStatus.Size = new Size(360, 40);
            lblStatus.Text = "Connecting...";

            progressBar.Location = new Point(12, 56);
            progressBar.Size = new Size(360, 18);

            btnCancel.Location = new Point(297, 84);
            btnCancel.Size = new Size(75, 23);
            btnCancel.Text = "Cancel";
            btnCancel.Click += btnCancel_Click;

            ClientSize = new Size(384, 116);
            Controls.Add(lblStatus);
            Controls.Add(progressBar);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = _command.ToString();
            ResumeLayout(false);
        }

        /// <summary>
        /// Starting the worker here rather than in the constructor ensures the window handle exists
        /// before progress reports try to update the controls.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _worker.RunWorkerAsync();
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets CancellationPending, and disabling the button stops repeated
            // requests. The flag is acted on between cost-code upload steps, and
            // RunWorkerCompleted maps it to Cancel.
            btnCancel.Enabled = false;
            _worker.CancelAsync();
        }

        void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            using (VKD vkd = new VKD(ModelNumber.FastTrakker))
            {
                // Status arrives on the worker thread, and ReportProgress carries it to the UI
                // thread. A progress of 0 or less becomes -1, which the handler treats as a
                // message-only report that leaves the bar unchanged.
                vkd.Status += (s, status) => _worker.ReportProgress(status.Progress > 0 ? status.Progress : -1, status.Message);
                // The VKD is disposed whether Process returns or throws, and a thrown exception
                // reaches RunWorkerCompleted as e.Error.
                e.Result = Process(vkd);
            }
        }

        private bool Process(VKD vkd)
        {
            // A device waiting in bootloader mode (after a failed update) has no configuration to
            // read; it is flashed with the image of the model that uses that mode.
            if (_command == Commands.UpdateFirmware && !vkd.Found && vkd.BootloaderFound)
            {
                vkd.UpdateFirmware(new GetConfiguration(ModelNumber.Cyclops));
                return true;
            }

            _worker.ReportProgress(-1, "Reading the device configuration...");
            // The configuration is read before any command runs, because the session count and the
            // firmware update both use it.
            _getConfiguration = vkd.GetConfiguration();

            switch (_command)
            {
                case Commands.AddActivities:
                    using (SendActivitiesToVKD send = new SendActivitiesToVKD(_worker, vkd, _serialNumber, _holderGUID, _vkdGroupActivity))
                        return send.Process();

                case Commands.GetTimeRecords:
                    // Each header is read by index, then its collection by the header's
                    // CollectionNumber. Progress uses integer division, so 3 sessions report 33,
                    // 66 and 100. With zero sessions the loop is skipped and the command still
                    // succeeds with no records.
                    for (int i = 0; i < _getConfiguration.NumberOfCollections; i++)
                    {
                        _worker.ReportProgress(((i + 1) * 100) / _getConfiguration.NumberOfCollections, string.Format("Reading session {0}...", i + 1));
                        GetCollectionHeader header = vkd.GetCollectionHeader((byte)i);
                        foreach (garsaTra.Common.JobClock.TimeRecord record in vkd.GetCollection(header.CollectionNumber).TimeRecords)
                            _timeRecords.Add(record);
                    }
                    return true;

                case Commands.UpdateFirmware:
                    vkd.UpdateFirmware(_getConfiguration);
                    return true;
            }
            // A command without a case of its own succeeds when a configuration was read.
            return _getConfiguration != null;
        }

        void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Negative values carry a message only. Values above 100 are capped to the bar's
            // default maximum of 100.
            if (e.ProgressPercentage >= 0)
                progressBar.Value = Math.Min(e.ProgressPercentage, 100);
            if (e.UserState != null)
            {
                lblStatus.Text = e.UserState.ToString();
                // -3 carries the failure text of the cost-code upload.
                if (e.ProgressPercentage == -3)
                    MessageBox.Show(this, lblStatus.Text, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Errors are logged with the command name. A VKDNotFoundException is shown as a fixed
            // hint instead of its own message.
            if (e.Error != null)
            {
                Log.Error("VKD Connect " + _command.ToString() + ", " + e.Error.Message, e.Error);
                MessageBox.Show(this, e.Error is VKDNotFoundException ? "No device was found. Connect it and try again." : e.Error.Message,
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // A false result from Process also ends in Abort, so the caller sees the same
                // result for a thrown error and a failed command.
                DialogResult = DialogResult.Abort;
            }
            else if (_worker.CancellationPending)
                DialogResult = DialogResult.Cancel;
            else
                DialogResult = (bool)e.Result ? DialogResult.OK : DialogResult.Abort;
        }
    }
}
