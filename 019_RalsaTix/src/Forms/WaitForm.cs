/*
 * Shows a busy screen with a status line, an optional detail line and an animated wait cursor, and
 * keeps the device awake while it is up. The StayAwake helper starts in the constructor and is
 * stopped by whichever of CloseNow, OnClosing or Dispose runs first; each one nulls the field so
 * the others skip it. Worker threads can call SetStatus and CloseNow, which hand the work to the
 * UI thread through Invoke. SetCloseOnUnplug adds a two-second poll that closes the form once the
 * cradle is no longer present.
 */
using System;
using System.Windows.Forms;
using garsaTra.CF.Util;
using System.Threading;
using System.Drawing;
using Microsoft.WindowsMobile.Status;

namespace RalsaTix.Forms
{
    public class WaitForm : Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Panel panelControls;
        private RalsaTix.Controls.EWaitCursor waitCursor;
        private System.Windows.Forms.Label labelDetails;

        private garsaTra.CF.Util.StayAwake _stayAwake;
        private System.Windows.Forms.Timer _unplugTimer;

        /// <summary>
        /// Parameterless delegate that CloseNow uses to call itself again on the UI thread.
        /// </summary>
        private delegate void MethodInvoker();

        /// <summary>
        /// Also stops StayAwake when the form is disposed without first going through CloseNow or
        /// OnClosing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && _stayAwake != null)
            {
                _stayAwake.Stop();
                _stayAwake = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelStatus = new System.Windows.Forms.Label();
            this.panelControls = new System.Windows.Forms.Panel();
            this.labelDetails = new System.Windows.Forms.Label();
            this.waitCursor = new RalsaTix.Controls.EWaitCursor();
            this.panelControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelStatus
            // 
            this.labelStatus.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            this.labelStatus.Location = new System.Drawing.Point(3, 2);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(228, 20);
            this.labelStatus.Text = "Syncing...";
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.labelDetails);
            this.panelControls.Controls.Add(this.waitCursor);
            this.panelControls.Controls.Add(this.labelStatus);
            this.panelControls.Location = new System.Drawing.Point(3, 101);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(234, 59);
            this.panelControls.GotFocus += new EventHandler(panelControls_GotFocus);
            // 
            // labelDetails
            // 
            this.labelDetails.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.labelDetails.Location = new System.Drawing.Point(3, 59);
            this.labelDetails.Name = "labelDetails";
            this.labelDetails.Size = new System.Drawing.Size(228, 51);
            this.labelDetails.Text = "Extra information here";
            this.labelDetails.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // waitCursor
            // 
            this.waitCursor.BackColor = SystemColors.Window;
            this.waitCursor.Location = new System.Drawing.Point(95, 25);
            this.waitCursor.Name = "waitCursor";
            this.waitCursor.Size = new System.Drawing.Size(32, 32);
            this.waitCursor.TabIndex = 2;
            // 
            // WaitForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.panelControls);
            this.Name = "WaitForm";
            this.panelControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Starts a StayAwake as soon as the form is built, so the device stays awake even before
        /// the form is shown. CloseNow, or any close or dispose of the form, stops it.
        /// </summary>
        public WaitForm(string message, string detailMessage, string title)
        {
            InitializeComponent();

            Text = title;
            labelStatus.Text = message;
            // The detail label sits at y 59 inside a panel 59 high, so it stays clipped until the
            // panel grows to the sum of the three heights (20 + 32 + 51 = 103 at design size).
            if (detailMessage != null)
            {
                labelDetails.Text = detailMessage;
                panelControls.Height = labelStatus.Height + waitCursor.Height + labelDetails.Height;
            }

            _stayAwake = new garsaTra.CF.Util.StayAwake();
            _stayAwake.Start(true);
        }

        public WaitForm(string message, string title): this(message, null, title)
        {
        }

        /// <summary>
        /// The Windows Forms timer ticks on the UI thread, so its handler can call CloseNow
        /// directly.
        /// </summary>
        public void SetCloseOnUnplug()
        {
            _unplugTimer = new System.Windows.Forms.Timer();
            _unplugTimer.Tick += new EventHandler(OnTimerCradleTick);
            _unplugTimer.Interval = 2000;
            _unplugTimer.Enabled = true;
        }

        private void OnTimerCradleTick(Object sender, EventArgs e)
        {
            if (SystemState.CradlePresent == false)
            {
                // The timer is disabled before closing so that no later tick runs the close again.
                System.Windows.Forms.Timer t = (System.Windows.Forms.Timer)sender;
                t.Enabled = false;
                
                this.CloseNow();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The cursor animation starts on load and stops in CloseNow.
            waitCursor.Start();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Base handlers run first so that a cancel they set is seen before StayAwake is
            // released; the form is removed from FormStack whether or not closing was cancelled.
            base.OnClosing(e);

            if (!e.Cancel && _stayAwake != null)
            {
                _stayAwake.Stop();
                _stayAwake = null;
            }

            FormStack.Instance.CloseForm(this);
        }

        public void CloseNow()
        {
            // A disposed form can be neither invoked on nor closed, so late calls are ignored.
            if (this.IsDisposed)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                MethodInvoker d = new MethodInvoker(
                    delegate { CloseNow(); });
                // Invoke blocks the calling thread until the close has run on the UI thread.
                base.Invoke(d);
                return;
            }


            if (_unplugTimer != null)
            {
                _unplugTimer.Enabled = false;
            }

            if (_stayAwake != null)
            {
                _stayAwake.Stop();
                _stayAwake = null;
            }

            waitCursor.Stop();
            Close();
        }

        /// <summary>
        /// Takes Object so that it matches WaitCallback and can call itself again through Invoke;
        /// the message must be a string, or the cast throws.
        /// </summary>
        public void SetStatus(Object message)
        {
            if (this.InvokeRequired)
            {
                // Reroute to UI thread
                WaitCallback d = new WaitCallback(this.SetStatus);
                base.Invoke(d, new object[] { message });
            }

            else
            {
                // Control allowed to update status
                labelStatus.Text = (String)message;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Centers the panel in the client area again after every resize.
            garsaTra.CF.Util.Misc.CenterControl(panelControls, this.ClientRectangle);
        }

        private void panelControls_GotFocus(object sender, EventArgs e)
        {
        }
    }
}
