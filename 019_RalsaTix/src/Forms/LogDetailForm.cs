/*
 * Shows the details of one synchronization log entry: a title, a subtitle, a result message and
 * two groups of counts for records sent and received. The entry is passed to the constructor and
 * is read only once the form loads. OnLoad fills the labels at once, then starts a low-priority
 * background thread whose only job is to call ShowViewer. ShowViewer moves itself back onto the UI
 * thread to build the count list and add the Back menu item. Choosing Back closes the form, and
 * closing removes it from the shared FormStack.
 */
using System;
using System.Windows.Forms;
using garsaTra.CF.Util;
using System.Threading;
using Resco.Controls.AdvancedList;
using garsaTra.CF.Controls;
using RalsaTix.Net;

namespace RalsaTix.Forms
{
    /// <summary>
    /// Summary description for LogDetailForm.
    /// </summary>
    internal class LogDetailForm : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private MainMenu mainMenu;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        
        private Label labelResult;
        private Panel panelControls;
        private Label labelTitle;
        private Label labelEmployeeName;
        private EDetailView detailView;

        /// <summary>
        /// The log entry whose values the form shows; OnLoad and ShowViewer dereference it, so it
        /// must not be null.
        /// </summary>
        private SyncLogItem _item;

        public LogDetailForm(SyncLogItem item)
        {
			this.InitializeComponent();
            this.Text = AppSettings.Instance.ApplicationName;
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            // Registers the input panel with the container so that Dispose releases it along with
            // the other components.
            components.Add(inputPanel);
            _item = item;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not when called from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new MainMenu();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.labelResult = new Label();
            this.panelControls = new Panel();
            this.detailView = new EDetailView();
            this.labelEmployeeName = new Label();
            this.labelTitle = new Label();
            this.panelControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelResult
            // 
            this.labelResult.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labelResult.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular);
            this.labelResult.Location = new System.Drawing.Point(3, 241);
            this.labelResult.Name = "labelResult";
            this.labelResult.Size = new System.Drawing.Size(234, 26);
            this.labelResult.Text = "Result message";
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.labelEmployeeName);
            this.panelControls.Controls.Add(this.detailView);
            this.panelControls.Controls.Add(this.labelResult);
            this.panelControls.Controls.Add(this.labelTitle);
            this.panelControls.Dock = DockStyle.Fill;
            this.panelControls.Location = new System.Drawing.Point(0, 0);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(240, 268);
            // 
            // detailView
            // 
            this.detailView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.detailView.DrawBottomBorder = true;
            this.detailView.DrawTopBorder = true;
            this.detailView.LabelWidth = 130;
            this.detailView.Location = new System.Drawing.Point(3, 38);
            this.detailView.Name = "detailView";
            this.detailView.NoItemsMessage = null;
            this.detailView.ScrollbarWidth = 32;
            this.detailView.Size = new System.Drawing.Size(237, 200);
            this.detailView.TabIndex = 19;
            // 
            // labelEmployeeName
            // 
            this.labelEmployeeName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelEmployeeName.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular);
            this.labelEmployeeName.ForeColor = System.Drawing.Color.DimGray;
            this.labelEmployeeName.Location = new System.Drawing.Point(4, 22);
            this.labelEmployeeName.Name = "labelEmployeeName";
            this.labelEmployeeName.Size = new System.Drawing.Size(233, 14);
            this.labelEmployeeName.Text = "Employee Name";
            // 
            // labelTitle
            // 
            this.labelTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Bold);
            this.labelTitle.Location = new System.Drawing.Point(3, 3);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(234, 17);
            this.labelTitle.Text = "Sync on 4/20/09";
            // 
            // LogDetailForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelControls);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "LogDetailForm";
            this.Text = "Cloud Service";
            this.panelControls.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// OnLoad event handler
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            labelTitle.Text = _item.ListTitle;
            labelEmployeeName.Text = _item.ListSubtitle;

            string s;
            // A result code of zero means success; any other code is turned into text by
            // Misc.GetErrorMessage.
            if (_item.ResultCode == 0)
            {
                s = "Completed successfully";
            }
            else
            {
                s = (Misc.GetErrorMessage(_item.ResultCode));
            }
            labelResult.Text = s;


            // The list is built from a separate thread so OnLoad can return and the labels can
            // paint first. Because it is a background thread, it does not keep the process alive
            // on exit.
            Thread t = new Thread(new ThreadStart(ShowViewer));
            t.IsBackground = true;
            t.Priority = ThreadPriority.BelowNormal;
            t.Start();
        }

        /// <summary>
        /// Displays the viwer version of the UI.
        /// </summary>
        private void ShowViewer()
        {
            // When called from the worker thread, the method re-enters itself on the UI thread
            // through Invoke, which blocks the worker until the list is built. The rest of the
            // method therefore touches controls only on the UI thread.
            if (this.InvokeRequired)
            {
                MethodInvoker mi = delegate { this.ShowViewer(); };
                this.Invoke(mi);
                return;
            }
            // The view stays hidden while rows are added and is shown again once both groups are
            // complete.
            detailView.Hide();
            string sValue;

            Resco.Controls.DetailView.ItemTextBox item;

            // Sent
            item = detailView.AddTextItem("sentTitle", "Sent", "", 0, true);
            // The section heading is a row with an empty value and zero length, given a
            // left-aligned bold label so it reads as a heading instead of a field.
            item.LabelAlignment = HorizontalAlignment.Left;
            item.LabelFont = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Bold);

            // Each count row passes the number as text together with that text's length; for
            // example, a count of 42 gives "42" and 2.
            sValue = _item.SendCounts.KnownEvent.ToString();
            detailView.AddTextItem("sentKnownEvent", "PocketClock Time Records:", sValue, sValue.Length, true);

            sValue = _item.SendCounts.FieldNote.ToString();
            detailView.AddTextItem("sentFieldNote", "Field Notes:", sValue, sValue.Length, true);

            sValue = _item.SendCounts.Session.ToString();
            detailView.AddTextItem("sentSession", "Sessions:", sValue, sValue.Length, true);

            sValue = _item.SendCounts.RawEvent.ToString();
            detailView.AddTextItem("sentRawEvent", "JobClock Time Records:", sValue, sValue.Length, true);

            sValue = _item.SendCounts.Employee.ToString();
            detailView.AddTextItem("sentEmployee", "Employees:", sValue, sValue.Length, true);

            sValue = _item.SendCounts.Jobsite.ToString();
            detailView.AddTextItem("sentJobsite", "Locations:", sValue, sValue.Length, true);

            sValue = _item.SendCounts.Activity.ToString();
            detailView.AddTextItem("sentActivity", "Cost Codes:", sValue, sValue.Length, true);

            sValue = _item.SendCounts.KeytabAssignment.ToString();
            detailView.AddTextItem("sentKeytab", "Keytab Assignments:", sValue, sValue.Length, true);

            sValue = _item.SendCounts.JobClockAssignment.ToString();
            detailView.AddTextItem("sentJobClock", "JobClock Assignments:", sValue, sValue.Length, true);

            detailView.AddSpacerItem();

            // Received
            item = detailView.AddTextItem("receivedTitle", "Received", "", 0, true);
            item.LabelAlignment = HorizontalAlignment.Left;
            item.LabelFont = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Bold);

            // The received group lists different entity types from the sent group: it adds the
            // three group counts but has no time records, field notes or sessions.
            sValue = _item.ReceiveCounts.Employee.ToString();
            detailView.AddTextItem("recvEmployee", "Employees:", sValue, sValue.Length, true);

            sValue = _item.ReceiveCounts.Jobsite.ToString();
            detailView.AddTextItem("recvJobsite", "Locations:", sValue, sValue.Length, true);

            sValue = _item.ReceiveCounts.Activity.ToString();
            detailView.AddTextItem("recvActivity", "Cost Codes:", sValue, sValue.Length, true);

            sValue = _item.ReceiveCounts.KeytabAssignment.ToString();
            detailView.AddTextItem("recvKeytab", "Keytab Assignments:", sValue, sValue.Length, true);

            sValue = _item.ReceiveCounts.JobClockAssignment.ToString();
            detailView.AddTextItem("recvJobClock", "JobClock Assignments:", sValue, sValue.Length, true);

            sValue = _item.ReceiveCounts.EmployeeGroup.ToString();
            detailView.AddTextItem("recvEmployeeGroup", "Crews:", sValue, sValue.Length, true);

            sValue = _item.ReceiveCounts.JobsiteGroup.ToString();
            detailView.AddTextItem("recvJobsiteGroup", "Location Groups:", sValue, sValue.Length, true);

            sValue = _item.ReceiveCounts.ActivityGroup.ToString();
            detailView.AddTextItem("recvActivityGroup", "Cost Code Groups:", sValue, sValue.Length, true);

            detailView.AddSpacerItem();

            detailView.Show();

            // The Back item is added only after the list is built, so the menu offers no way out
            // while rows are still being added.
            MenuItem menuBack = new MenuItem();
            menuBack.Text = "Back";
            menuBack.Click += new EventHandler(OnMenuItemBackClick);
            mainMenu.MenuItems.Add(menuBack);
        }

        /// <summary>
        /// OnClosing event handler
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Disables the soft input panel, then removes this form from the shared FormStack
            // before the base closing logic runs.
            inputPanel.Enabled = false;
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }

        /// <summary>
        /// OnResize event handler
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Re-centers the content panel in the new client area whenever the form size changes.
            Misc.CenterControl(panelControls, this.ClientRectangle);
        }

        private void OnMenuItemBackClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void bg()
        {
            this.ShowViewer();
        }

        /// <summary>
        /// Parameterless delegate that ShowViewer uses to pass itself to Invoke.
        /// </summary>
        private delegate void MethodInvoker();
    }
}
