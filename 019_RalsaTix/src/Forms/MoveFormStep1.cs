/*
 * Runs the first step of moving a JobClock. The user taps the identify button, a reader thread
 * reads the JobClock, and the result comes back through the ReaderThreadDelegate callback. The
 * callback looks up the jobsite and assignment that are active now for the serial number that was
 * read, and stores them in two fields. Next stays disabled until an assignment is stored, then
 * hands both fields to MoveFormStep2 through FormStack. Cancel closes the form, which also removes
 * it from FormStack.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using RalsaTix.Controls;
using OpenNETCF.Net;
using garsaTra.CF;
using garsaTra.CF.Communication;
using garsaTra.CF.Data;
using garsaTra.CF.Gps;
using garsaTra.CF.Util;
using garsaTra.CF.Images;

namespace RalsaTix.Forms
{
    public class MoveFormStep1 : System.Windows.Forms.Form, ReaderThreadDelegate
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.Panel panelControls;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.MenuItem menuItemNext;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelSubtitle;
        private System.Windows.Forms.Label labelStatus;
        private garsaTra.CF.Controls.EButton buttonIdentify;

        /// <summary>
        /// Set together with _currentJobsite only when a read finds an active jobsite; it stays
        /// null until then, which keeps Next disabled.
        /// </summary>
        private AssignedDevice _currentAssignment;
        private Jobsite _currentJobsite;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.menuItemNext = new System.Windows.Forms.MenuItem();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.panelControls = new System.Windows.Forms.Panel();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonIdentify = new garsaTra.CF.Controls.EButton();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelSubtitle = new System.Windows.Forms.Label();
            this.panelControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemCancel);
            this.mainMenu.MenuItems.Add(this.menuItemNext);
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.OnMenuItemCancelClick);
            // 
            // menuItemNext
            // 
            this.menuItemNext.Text = "Next";
            this.menuItemNext.Click += new System.EventHandler(this.OnMenuItemNextClick);
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.labelStatus);
            this.panelControls.Controls.Add(this.buttonIdentify);
            this.panelControls.Controls.Add(this.labelTitle);
            this.panelControls.Controls.Add(this.labelSubtitle);
            this.panelControls.Location = new System.Drawing.Point(0, 53);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(240, 160);
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.labelStatus.Location = new System.Drawing.Point(4, 122);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(233, 38);
            this.labelStatus.Text = "Status";
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonIdentify
            // 
            this.buttonIdentify.BackColor = System.Drawing.SystemColors.Window;
            this.buttonIdentify.DrawBorder = true;
            this.buttonIdentify.FillColor = System.Drawing.SystemColors.Control;
            this.buttonIdentify.ImageAlignment = System.Drawing.ContentAlignment.TopCenter;
            this.buttonIdentify.Location = new System.Drawing.Point(88, 45);
            this.buttonIdentify.Name = "buttonIdentify";
            this.buttonIdentify.PushButtonStyle = false;
            this.buttonIdentify.Size = new System.Drawing.Size(64, 64);
            this.buttonIdentify.SquareBorder = false;
            this.buttonIdentify.TabIndex = 4;
            this.buttonIdentify.Click += new System.EventHandler(this.OnButtonIdentifyClick);
            // 
            // labelTitle
            // 
            this.labelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.labelTitle.Location = new System.Drawing.Point(0, 0);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(240, 18);
            this.labelTitle.Text = "Move JobClock: Step 1";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelSubtitle
            // 
            this.labelSubtitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.labelSubtitle.Font = new System.Drawing.Font("Tahoma", 9.0F, System.Drawing.FontStyle.Bold);
            this.labelSubtitle.Location = new System.Drawing.Point(0, 17);
            this.labelSubtitle.Name = "labelSubtitle";
            this.labelSubtitle.Size = new System.Drawing.Size(240, 18);
            this.labelSubtitle.Text = "Identify the JobClock to move";
            this.labelSubtitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // MoveFormStep1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelControls);
            this.Menu = this.mainMenu;
            this.Name = "MoveFormStep1";
            this.Resize += new System.EventHandler(this.OnResize);
            this.panelControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public MoveFormStep1()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.Text = RalsaTix.AppSettings.Instance.ApplicationName;

            // Makes sure the container that Dispose releases exists and holds the input panel.
            if (components == null)
            {
                components = new Container();
            }
            components.Add(inputPanel);

            // Next starts disabled because no JobClock has been read yet.
            menuItemNext.Enabled = false;
            labelStatus.Text = "Tap the button to identify the JobClock to move";

            OpenNETCF.Drawing.Imaging.IImage identfyImage = ImageStore.FetchImage("JobClock.Identify.png", Draw.AlphaEnabled);
            buttonIdentify.SetIImage(identfyImage, Draw.AlphaEnabled);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }

        private void OnMenuItemCancelClick(object sender, System.EventArgs e)
        {
            Close();
        }

        private void OnMenuItemNextClick(object sender, System.EventArgs e)
        {
            FormStack.Instance.SwitchForm(new MoveFormStep2(_currentAssignment, _currentJobsite));
        }

        private void OnResize(object sender, System.EventArgs e) 
        {
            // Recenters the fixed 240 by 160 panel within the form bounds whenever the form size
            // changes.
            Misc.CenterControl(panelControls, Bounds);
        }

        private void OnButtonIdentifyClick(object sender, System.EventArgs e) 
        {
            // No read is started when the communications check fails.
            if (!CollectPanel.CommsOkay())
            {
                return;
            }

            // Passing this form as the delegate makes the reader call OnReaderThreadComplete when
            // it finishes.
            ReaderThread.Show(this, 0, DateTime.MinValue, DateTime.MinValue);
        }

        public void OnReaderThreadComplete(int responseCode, string message, string jobClockSerialNumber, bool batteryOk, int recordsCollected)
        {
            // The callback comes from the reader side, so all control updates are marshalled onto
            // the form's thread through Invoke.
            Invoke(new MethodInvoker(() =>
                {
                    
                    labelStatus.Text = message;
                    // Code 2 shows the status and an explanation, code 0 shows only the status,
                    // and any other code triggers the jobsite lookup.
                    if (responseCode == 2)
                    {
                        MessageBox.Show("This JobClock cannot be moved because it is not assigned to a location. Use the Identify feature to assign it to a location.", "JobClock Reader");
                        return;
                    }
                    else if (responseCode != 0)
                    {
                        //if there's an active job right now then that is the jobsite we need to modify
                        Jobsite jobsite = Jobsite.FindJobsiteWithActiveJobClock(null, jobClockSerialNumber, DateTime.Now);
                        // If no jobsite is active, the fields from any earlier read are left as
                        // they were.
                        if (jobsite != null)
                        {
                            _currentAssignment = AssignedDevice.FindActiveAssignedDeviceForSerial(null, jobClockSerialNumber, DateTime.Now, 1);
                            _currentJobsite = jobsite;
                        }

                        // Next is enabled only here and is never disabled again on this form.
                        if (_currentAssignment != null) 
                        {
                            menuItemNext.Enabled = true;
                        }
                    }
                }));
        }

        /// <summary>
        /// Parameterless delegate used to wrap the lambda handed to Invoke.
        /// </summary>
        private delegate void MethodInvoker();
    }
}
