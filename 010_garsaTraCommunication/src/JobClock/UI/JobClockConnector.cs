/*
 * Hosts one action panel at a time, either time-record import or date/time setting, in a dialog
 * opened from a menu item that SetupMenuItem wires up. Clicking a button-bar item swaps the panel.
 * Each panel must implement IJobClockDownloader, which supplies both the process button's text and
 * the work that button runs. A timer handler polls for an IrDA device once a second and shows the
 * import panel when one answers.
 */
using System;
using System.Windows.Forms;
using garsaTra.Resources;
using System.Drawing;
using garsaTra.Resources.Icons;
using Janus.Windows.ButtonBar;

namespace garsaTra.Communication.JobClock.UI
{
    public partial class JobClockConnector : Form
    {
        /// <summary>
        /// Static, so the last form passed to SetupMenuItem owns every dialog opened from any menu
        /// item it wired up.
        /// </summary>
        private static Form _parentForm;
        private UserControl _displayedControl;
        private CommunicationType _type;

        static JobClockConnector()
        {

        }

        public JobClockConnector()
        {
            this.InitializeComponent();

            // Standarize the button bar's appearance.
            this.bbActions.ThemedAreas = ThemedArea.All;
            // The bar stays disabled while the item icons are replaced and is enabled again
            // afterwards.
            this.bbActions.KeepSelection = false;
            this.bbActions.Enabled = false;

            // Add icon to form
            this.Icon = Resource.GetIcon(Resources.Icons.Icon.JobClock);

            // Set the icons on the buttons.
            this.bbActions.Groups["Actions"].Items["Collect"].Icon = Resource.GetIcon(Resources.Icons.Icon.JobClock, IconSizes.Large);
            this.bbActions.Groups["Actions"].Items["SetDateTime"].Icon = Resource.GetIcon(Resources.Icons.Icon.Clock2, IconSizes.Large);
            this.bbActions.Enabled = true;

            // Display the Collect panel.
            this.DisplayPanel("Collect");
        }

        /// <summary>
        /// A new control is built on every switch, so a panel's state isn't kept between visits.
        /// The cast requires the panel to implement IJobClockDownloader, and an empty ButtonText
        /// hides the process button. The previous control is hidden and disposed only after the new
        /// one fills the panel.
        /// </summary>
        private void DisplayPanel(string key)
        {
            UserControl lastControl = _displayedControl;

            switch (key)
            {
                case "Collect":
                    _displayedControl = new CollectTimeRecords(_type);
                    break;

                case "SetDateTime":
                    _displayedControl = new SetDateTime(_type);
                    break;
            }

            _displayedControl.Parent = this.pnlMain;
            _displayedControl.Dock = DockStyle.Fill;

            IJobClockDownloader downloader = (IJobClockDownloader)_displayedControl;
            this.btnProcess.Text = downloader.ButtonText;
            this.btnProcess.Visible = btnProcess.Text.Length > 0;

            if (lastControl != null)
            {
                lastControl.Hide();
                //Reset the last control
                lastControl.Dispose();
                lastControl = null;
            }
        }

        public static void SetupMenuItem(Form parentForm, ToolStripMenuItem mi)
        {
            _parentForm = parentForm;
            mi.Text = "Import from JobClock...";
            mi.Image = Resource.GetIcon(Resources.Icons.Icon.JobClock, IconSizes.Small).ToBitmap();
            mi.Tag = "IGNORE:IR";
            mi.Click += new EventHandler(JobClockDownload_MenuItemClicked);
        }

        private static void JobClockDownload_MenuItemClicked(object sender, EventArgs e)
        {
            using (JobClockConnector jcc = new JobClockConnector())
            {
                jcc.ShowDialog(_parentForm);
            }
        }        

        private void bbActions_ItemClick(object sender, ItemEventArgs e)
        {
            this.DisplayPanel(e.Item.Key);
        }

        private void btnProcess_Click(object sender, EventArgs e)
        {
            if (_displayedControl != null)
            {
                IJobClockDownloader downloader = (IJobClockDownloader)_displayedControl;
                downloader.Process();
            }
        }

        /// <summary>
        /// The timer is stopped while the IrDA probe runs, so ticks can't pile up. It is restarted
        /// only when nothing answers, which gives a poll every second until a device is found.
        /// </summary>
        private void tmrDeviceFound_Tick(object sender, EventArgs e)
        {
            this.tmrDeviceFound.Enabled = false;

            // Lets detect if there is an IR JobClock near
            bool found = false;
            using (IrDA peek = new IrDA())
            {
                found = peek.HasDevice;
            }

            if (found)
            {
                this.bbActions.Enabled = true;
                this.DisplayPanel("Collect");
            }
            else
            {
                tmrDeviceFound.Enabled = true;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Sets OK explicitly, overriding the Cancel result the button applies before this
            // handler runs.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void pbFirmware_DoubleClick(object sender, EventArgs e)
        {
            using (UpdateFirmware uf = new UpdateFirmware())
            {
                uf.ShowDialog(this);
            }
        }
    }
}
