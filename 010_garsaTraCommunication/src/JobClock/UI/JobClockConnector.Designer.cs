namespace garsaTra.Communication.JobClock.UI
{
    partial class JobClockConnector
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Cleanup any used controls.
            if (disposing && _displayedControl != null)
            {
                _displayedControl.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Janus.Windows.ButtonBar.ButtonBarGroup buttonBarGroup1 = new Janus.Windows.ButtonBar.ButtonBarGroup();
            Janus.Windows.ButtonBar.ButtonBarItem buttonBarItem1 = new Janus.Windows.ButtonBar.ButtonBarItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobClockConnector));
            Janus.Windows.ButtonBar.ButtonBarItem buttonBarItem2 = new Janus.Windows.ButtonBar.ButtonBarItem();
            this.bbActions = new Janus.Windows.ButtonBar.ButtonBar();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbFirmware = new System.Windows.Forms.PictureBox();
            this.btnProcess = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.tmrDeviceFound = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.bbActions)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbFirmware)).BeginInit();
            this.SuspendLayout();
            // 
            // bbActions
            // 
            this.bbActions.AllowDragGroups = false;
            this.bbActions.Dock = System.Windows.Forms.DockStyle.Left;
            buttonBarItem1.Icon = ((System.Drawing.Icon)(resources.GetObject("bbActions_Item_0_0.Icon")));
            buttonBarItem1.Key = "Collect";
            buttonBarItem1.Text = "Import Time Records";
            buttonBarItem2.Icon = ((System.Drawing.Icon)(resources.GetObject("bbActions_Item_0_1.Icon")));
            buttonBarItem2.Key = "SetDateTime";
            buttonBarItem2.Text = "Set Date/Time";
            buttonBarGroup1.Items.AddRange(new Janus.Windows.ButtonBar.ButtonBarItem[] {
            buttonBarItem1,
            buttonBarItem2});
            buttonBarGroup1.Key = "Actions";
            buttonBarGroup1.Text = "Actions";
            this.bbActions.Groups.AddRange(new Janus.Windows.ButtonBar.ButtonBarGroup[] {
            buttonBarGroup1});
            this.bbActions.Location = new System.Drawing.Point(0, 0);
            this.bbActions.Name = "bbActions";
            this.bbActions.ShadowOnHover = true;
            this.bbActions.Size = new System.Drawing.Size(106, 270);
            this.bbActions.TabIndex = 0;
            this.bbActions.Text = "buttonBar1";
            this.bbActions.ItemClick += new Janus.Windows.ButtonBar.ItemEventHandler(this.bbActions_ItemClick);
            // 
            // pnlMain
            // 
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(106, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Padding = new System.Windows.Forms.Padding(6);
            this.pnlMain.Size = new System.Drawing.Size(428, 240);
            this.pnlMain.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pbFirmware);
            this.panel1.Controls.Add(this.btnProcess);
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(106, 240);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(428, 30);
            this.panel1.TabIndex = 2;
            // 
            // pbFirmware
            // 
            this.pbFirmware.Location = new System.Drawing.Point(0, 0);
            this.pbFirmware.Name = "pbFirmware";
            this.pbFirmware.Size = new System.Drawing.Size(25, 30);
            this.pbFirmware.TabIndex = 10;
            this.pbFirmware.TabStop = false;
            this.pbFirmware.DoubleClick += new System.EventHandler(this.pbFirmware_DoubleClick);
            // 
            // btnProcess
            // 
            this.btnProcess.Location = new System.Drawing.Point(198, 5);
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.Size = new System.Drawing.Size(141, 22);
            this.btnProcess.TabIndex = 9;
            this.btnProcess.UseVisualStyleBackColor = true;
            this.btnProcess.Visible = false;
            this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(345, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 22);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // tmrDeviceFound
            // 
            this.tmrDeviceFound.Interval = 1000;
            this.tmrDeviceFound.Tick += new System.EventHandler(this.tmrDeviceFound_Tick);
            // 
            // JobClockConnector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(534, 270);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.bbActions);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JobClockConnector";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Connect to JobClock";
            ((System.ComponentModel.ISupportInitialize)(this.bbActions)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbFirmware)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Janus.Windows.ButtonBar.ButtonBar bbActions;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnProcess;
        private System.Windows.Forms.Timer tmrDeviceFound;
        private System.Windows.Forms.PictureBox pbFirmware;

    }
}
