/*
 * Set Date/Time panel: Process runs the SetTime command through UICommands. lblNow shows this
 * computer's time when the panel is created, and after a successful run it confirms the time that
 * was set.
 */
using System;
using System.Windows.Forms;

namespace garsaTra.Communication.JobClock.UI
{
    /// <summary>
    /// JobClockConnector's Set Date/Time panel: sets the clock of the JobClock chosen in DiscoverDevices to this
    /// computer's date and time.
    /// </summary>
    public class SetDateTime : UserControl, IJobClockDownloader
    {
        private CommunicationType _type;

        public SetDateTime(CommunicationType type)
        {
            _type = type;
            this.InitializeComponent();
            // This text is not refreshed while the panel is shown; only a successful Process
            // replaces it.
            this.lblNow.Text = DateTime.Now.ToString("F");
        }

        public string ButtonText
        {
            get { return "&Set Date/Time"; }
        }

        public void Process()
        {
            using (UICommands commands = new UICommands())
            {
                if (commands.Process(this.ParentForm, Commands.SetTime))
                {
                    // DateTime.Now is read after the command returns, so the time shown can be
                    // slightly later than the time sent.
                    this.lblNow.Text = String.Format("The JobClock's date and time are set to {0:F}.", DateTime.Now);
                }
            }
        }

        #region Windows Form Designer generated code

        private Label lblInfo;
        private Label lblNow;

        private void InitializeComponent()
        {
            this.lblInfo = new Label();
            this.lblNow = new Label();
            this.SuspendLayout();
            this.lblInfo.Location = new System.Drawing.Point(6, 6);
            this.lblInfo.Size = new System.Drawing.Size(404, 36);
            this.lblInfo.Text = "The JobClock's date and time will be set to this computer's date and time:";
            this.lblNow.Location = new System.Drawing.Point(6, 46);
            this.lblNow.Size = new System.Drawing.Size(404, 36);
            this.Controls.AddRange(new Control[] { this.lblInfo, this.lblNow });
            this.Size = new System.Drawing.Size(416, 228);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
