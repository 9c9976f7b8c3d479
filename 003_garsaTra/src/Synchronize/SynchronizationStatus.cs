/*
 * Shows a small fixed dialog that reports synchronization progress. The constructor registers this
 * form's StatusNotification as the callback on the given LocalSynchronization, so progress reports
 * arrive through that delegate, possibly from a worker thread. Each report is marshalled onto the
 * UI thread with Invoke. Reports are dropped until the form has been activated once. Closing is
 * refused while the progress bar has not reached its maximum.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.Resources.Icons;
using garsaTra.Resources;

namespace garsaTra.Synchronize
{
    public class SynchronizationStatus : System.Windows.Forms.Form
    {
        /// <summary>
        /// Becomes true on first activation. StatusNotification ignores reports until then, because
        /// Control.Invoke needs the window handle to exist.
        /// </summary>
        private bool _loaded = false;

        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblCurrent;
        private System.Windows.Forms.ProgressBar pbCurrent;
        private LocalSynchronization _Local;

        private delegate void UpdateStatus (StatusEventArgs e);

        public SynchronizationStatus(LocalSynchronization Local)
        {
            _Local = Local;
            // Overwrites any callback already assigned on the LocalSynchronization. The controls
            // do not exist yet, but _loaded stays false until activation, so no report touches
            // them before InitializeComponent has run.
            _Local.StatusNotification = new StatusNotification(this.StatusNotification);

            InitializeComponent();
            this.Icon = Resource.GetIcon(garsaTra.Resources.Icons.Icon.SyncAll);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.pbCurrent = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.lblCurrent = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Location = new System.Drawing.Point(5, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(256, 16);
            this.lblMessage.TabIndex = 1;
            // 
            // pbCurrent
            // 
            this.pbCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbCurrent.Location = new System.Drawing.Point(8, 51);
            this.pbCurrent.Maximum = 0;
            this.pbCurrent.Name = "pbCurrent";
            this.pbCurrent.Size = new System.Drawing.Size(256, 16);
            this.pbCurrent.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Current Status";
            // 
            // lblCurrent
            // 
            this.lblCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCurrent.Location = new System.Drawing.Point(128, 30);
            this.lblCurrent.Name = "lblCurrent";
            this.lblCurrent.Size = new System.Drawing.Size(136, 16);
            this.lblCurrent.TabIndex = 7;
            this.lblCurrent.Text = "0 / 0";
            this.lblCurrent.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SynchronizationStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(274, 78);
            this.ControlBox = false;
            this.Controls.Add(this.lblCurrent);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pbCurrent);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SynchronizationStatus";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Synchronization Status";
            this.Activated += new System.EventHandler(this.SynchronizationStatus_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SynchronizationStatus_Closing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        private void StatusNotification(StatusEventArgs e)
        {
            if (_loaded)
            {
                UpdateStatus d = delegate(StatusEventArgs se)
                {
                    this.lblMessage.Text = se.Message;
                    this.lblMessage.Refresh();

                    // Maximum is set before Value because ProgressBar throws when Value lies
                    // outside Minimum..Maximum. For example, Current 4 and Total 10 give a bar at
                    // 4 and the text "4 / 10".
                    this.pbCurrent.Maximum = se.Total;
                    this.pbCurrent.Value = se.Current;
                    this.lblCurrent.Text = string.Format("{0} / {1}", se.Current, se.Total);
                };
                // Invoke blocks the reporting thread until the UI update has run on the form's
                // thread.
                this.Invoke(d, new object[] { e });
            }
        }

        private void SynchronizationStatus_Closing(object sender, CancelEventArgs e)
        {
            // Cancels the close while Value < Maximum. With the designer's Maximum of 0 and no
            // reports yet, the form closes freely, but at 3 of 10 it stays open.
            if (this.pbCurrent.Value < this.pbCurrent.Maximum)
                e.Cancel = true;
        }

        private void SynchronizationStatus_Activated(object sender, EventArgs e)
        {
            if (!_loaded)
            {
                _loaded = true;
            }
        }
    }
}
