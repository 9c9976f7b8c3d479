/*
 * Lets the user identify a JobClock and, if it turns out to be unassigned, assign it to a jobsite.
 * Tapping the button clears the stored serial number, checks comms through CollectPanel and starts
 * ReaderThread with this form as its delegate. The reader reports back through
 * OnReaderThreadComplete, which is marshalled onto the UI thread to update the status and battery
 * labels. On response code 2 the serial number is kept and a ChooserForm is offered with this form
 * as its delegate. OnChooserSelectionComplete then records an AssignedDevice for that stored
 * serial number, so the reader result must arrive before the chooser selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Images;
using garsaTra.CF.Util;
using RalsaTix.Controls;
using OpenNETCF.Drawing.Imaging;
using Microsoft.WindowsCE.Forms;
using Draw = garsaTra.CF.Util.Draw;

namespace RalsaTix.Forms {

    public class IdentifyForm : Form, ReaderThreadDelegate, ChooserDelegate {

        private IContainer components;
        private MainMenu mainMenu;
        private InputPanel inputPanel;
        private MenuItem menuItemBack;
        private TransparentLabel labelStatus;
        private EButton buttonIdentify;
        private EPanel panelContent;
        private TransparentLabel labelBattery;

        /// <summary>
        /// Set only when the reader returns code 2 and cleared on every identify tap, so a later
        /// chooser selection assigns the clock that was just read rather than an earlier one.
        /// </summary>
        private string _serialNumber;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent() {
            this.components = new Container();
            this.mainMenu = new MainMenu();
            this.menuItemBack = new MenuItem();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(components);
            this.labelStatus = new TransparentLabel();
            this.buttonIdentify = new EButton();
            this.panelContent = new EPanel();
            this.labelBattery = new TransparentLabel();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemBack);
            // 
            // menuItemBack
            // 
            this.menuItemBack.Text = "Back";
            this.menuItemBack.Click += this.OnMenuItemBackClick;
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = AnchorStyles.None;
            this.labelStatus.Location = new System.Drawing.Point(3, 159);
            this.labelStatus.Multiline = true;
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(234, 45);
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonIdentify
            // 
            this.buttonIdentify.BackColor = System.Drawing.SystemColors.Window;
            this.buttonIdentify.DrawBorder = true;
            this.buttonIdentify.FillColor = System.Drawing.SystemColors.Control;
            this.buttonIdentify.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.buttonIdentify.Location = new System.Drawing.Point(82, 70);
            this.buttonIdentify.Name = "buttonIdentify";
            this.buttonIdentify.PushButtonStyle = false;
            this.buttonIdentify.Size = new System.Drawing.Size(70, 70);
            this.buttonIdentify.SquareBorder = false;
            this.buttonIdentify.TabIndex = 0;
            this.buttonIdentify.Click += this.OnButtonIdentifyClick;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.labelBattery);
            this.panelContent.Controls.Add(this.labelStatus);
            this.panelContent.Controls.Add(this.buttonIdentify);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(240, 268);
            this.panelContent.Resize += this.OnPanelContentResize;
            // 
            // labelBattery
            // 
            this.labelBattery.Anchor = AnchorStyles.None;
            this.labelBattery.Location = new System.Drawing.Point(3, 206);
            this.labelBattery.Multiline = true;
            this.labelBattery.Name = "labelBattery";
            this.labelBattery.Size = new System.Drawing.Size(234, 20);
            this.labelBattery.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // IdentifyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.Menu = this.mainMenu;
            this.Name = "IdentifyForm";
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public IdentifyForm() {

            InitializeComponent();
            this.Text =  AppSettings.Instance.ApplicationName;

            if (components == null)
                components = new Container();
            // Registering inputPanel here means the components.Dispose call in Dispose releases it
            // along with the other components.
            components.Add(inputPanel);

            labelStatus.Text = "Tap the button to identify the JobClock";
            OpenNETCF.Drawing.Imaging.IImage ii = ImageStore.FetchImage("JobClock.Identify.png", Draw.AlphaEnabled);
            buttonIdentify.SetIImage(ii, Draw.AlphaEnabled);
        }

        #region Thread Delegates

        public void OnReaderThreadComplete(int responseCode, string message, string jobClockSerialNumber, bool batteryOk, int recordsCollected) {

            // The reader callback may run off the UI thread, and the labels and message box must
            // be touched on the thread that owns the form, so the whole body runs through Invoke.
            this.Invoke(new MethodInvoker(delegate {

                CollectPanel.UpdateStatusLabel(labelStatus, labelBattery, responseCode, message, batteryOk);

                // Any other code only updates the labels. Code 2 is the "not assigned to a
                // location" case, so the serial number is kept for the assignment.
                if (responseCode == 2) {
                    _serialNumber = jobClockSerialNumber;
                    if (MessageBox.Show("This JobClock is not assigned to a location. Do you want to assign it now?", "JobClock Reader", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
                        ChooserForm form = new ChooserForm();
                        form.Delegate = this;
                        form.ShowAddOption = true;
                        form.AddStep(2);
                        FormStack.Instance.ShowForm(form);
                    }
                }

            }));
            
        }


        #endregion

        #region Delegates

        public void OnChooserSelectionComplete(ChooserSelection selection) {
            // An empty JobsiteGuid means nothing usable was chosen, so no record is written and
            // the status label keeps its reader message.
            if (selection.JobsiteGuid != Guid.Empty) {
                AssignedDevice ad = new AssignedDevice();
                ad.Status = EntityStatus.Edited;
                ad.Type = AssignedDevice.ASSIGNMENT_TYPE.JOB_CLOCK;
                ad.Guid = System.Guid.NewGuid();
                ad.SerialNumber = _serialNumber;
                ad.EntityGuid = selection.JobsiteGuid;
                ad.IssuedDate = System.DateTime.Now;

                Jobsite jobsite = Jobsite.Get(selection.JobsiteGuid);

                // The device record is added first, and then the jobsite is flagged edited and
                // unsent and saved, so the jobsite carries the change as well as the new
                // assignment.
                AssignedDevice.Add(null, ad);
                jobsite.SetEditedAndUnsent();
                jobsite.Save(null);
                labelStatus.Text = String.Format("The JobClock has been assigned to {0}", selection.JobsiteName);
            }
        }
        
        #endregion

        protected override void OnClosing(CancelEventArgs e) {
            // Removing the form from FormStack before the base close keeps the stack in step with
            // what is on screen.
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }

        private void OnPanelContentResize(object sender, EventArgs e) {
            // Vertically center the button and labels
            const int verticalSpacing = 15;
            // Despite its name, top is the total height of the stack. With the designer sizes 70 +
            // 15 + 45 + 20 = 150, so a 240x268 panel gives the button (85, 59), the status label y
            // = 144 and the battery label y = 189.
            int top = buttonIdentify.Height + verticalSpacing + labelStatus.Height + labelBattery.Height;
            int y = (panelContent.Height / 2) - top / 2;
            int x = (panelContent.Width / 2) - buttonIdentify.Width / 2;
            buttonIdentify.Location = new Point(x, y);
            y += buttonIdentify.Height;
            y += verticalSpacing;
            x = 0;
            labelStatus.Location = new Point(x,y);
            // The labels are stretched to the full panel width but keep their height, so centred
            // text stays centred at any width.
            labelStatus.Size = new Size(panelContent.Width, labelStatus.Height);
            y += labelStatus.Height;
            x = 0;
            labelBattery.Location = new Point(x, y);
            labelBattery.Size = new Size(panelContent.Width, labelBattery.Height);
        }


        private void OnButtonIdentifyClick(object sender, System.EventArgs e) {
            _serialNumber = null;
            // When CommsOkay returns false the reader is never started, and _serialNumber stays
            // null.
            if (!CollectPanel.CommsOkay())
                return;
            ReaderThread.Show(this, 0, DateTime.MinValue, DateTime.MinValue);
        }

        private void OnMenuItemBackClick(object sender, System.EventArgs e) {
            Close();
        }

        /// <summary>
        /// A parameterless delegate that wraps the anonymous method passed to Invoke.
        /// </summary>
        private delegate void MethodInvoker();

    }	// class IdentifyForm
}		// namespace
