/*
 * A dialog shown when the database version differs from the one the application expects. It fills
 * the application name into the label templates, shows the trailing part of both the expected and
 * the stored version, and opens the given link when the link label is clicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.DataLayer;

namespace garsaTra
{
    public class DatabaseNewer : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private PictureBox pictureBox1;
        private Label lblApplication;
        private Label label1;
        private Label label2;
        private Label lblExpecting;
        private Label lblDatabase;
        private Label lblAdmin;
        private LinkLabel lnkVersion;
        private Button btnOK;
        private string _url = "http://support.vendor.example";

        public DatabaseNewer(string applicationName, string url)
        {
            InitializeComponent();
            this.Text = applicationName;
            // The designer text holds a {0} placeholder that receives the application name.
            lblApplication.Text = string.Format(lblApplication.Text, applicationName);
            lblExpecting.Text = Connections.Version.Substring(Connections.Version.LastIndexOf('.') + 1);
            lblAdmin.Text = string.Format(lblAdmin.Text, applicationName);
            _url = url;
        }

        private void DatabaseNewer_Load(object sender, EventArgs e)
        {
            using (garsaTra.Settings s = new Settings())
            {
                // The database's version is read from Settings when the form loads and trimmed the
                // same way.
                lblDatabase.Text = s.Version.Substring(s.Version.LastIndexOf('.') + 1);
            }
        }

        private void lnkVersion_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // A failure to open the link is ignored, and the dialog stays open.
                System.Diagnostics.Process.Start(_url);
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseNewer));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblApplication = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblExpecting = new System.Windows.Forms.Label();
            this.lblDatabase = new System.Windows.Forms.Label();
            this.lblAdmin = new System.Windows.Forms.Label();
            this.lnkVersion = new System.Windows.Forms.LinkLabel();
            this.btnOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.ErrorImage = null;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lblApplication
            // 
            this.lblApplication.AutoSize = true;
            this.lblApplication.Location = new System.Drawing.Point(50, 12);
            this.lblApplication.Name = "lblApplication";
            this.lblApplication.Size = new System.Drawing.Size(293, 13);
            this.lblApplication.TabIndex = 1;
            this.lblApplication.Text = "Your database version is different than what {0} is expecting.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(50, 52);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Expecting version:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(51, 70);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(93, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Database version:";
            // 
            // lblExpecting
            // 
            this.lblExpecting.AutoSize = true;
            this.lblExpecting.Location = new System.Drawing.Point(150, 52);
            this.lblExpecting.Name = "lblExpecting";
            this.lblExpecting.Size = new System.Drawing.Size(42, 13);
            this.lblExpecting.TabIndex = 4;
            this.lblExpecting.Text = "Version";
            // 
            // lblDatabase
            // 
            this.lblDatabase.AutoSize = true;
            this.lblDatabase.Location = new System.Drawing.Point(150, 70);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new System.Drawing.Size(42, 13);
            this.lblDatabase.TabIndex = 5;
            this.lblDatabase.Text = "Version";
            // 
            // lblAdmin
            // 
            this.lblAdmin.AutoSize = true;
            this.lblAdmin.Location = new System.Drawing.Point(51, 105);
            this.lblAdmin.Name = "lblAdmin";
            this.lblAdmin.Size = new System.Drawing.Size(250, 13);
            this.lblAdmin.TabIndex = 6;
            this.lblAdmin.Text = "You may need to update to the latest version of {0}.";
            // 
            // lnkVersion
            // 
            this.lnkVersion.AutoSize = true;
            this.lnkVersion.Location = new System.Drawing.Point(51, 118);
            this.lnkVersion.Name = "lnkVersion";
            this.lnkVersion.Size = new System.Drawing.Size(107, 13);
            this.lnkVersion.TabIndex = 7;
            this.lnkVersion.TabStop = true;
            this.lnkVersion.Text = "Get the latest version";
            this.lnkVersion.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkVersion_LinkClicked);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(352, 165);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // DatabaseNewer
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(439, 200);
            this.ControlBox = false;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lnkVersion);
            this.Controls.Add(this.lblAdmin);
            this.Controls.Add(this.lblDatabase);
            this.Controls.Add(this.lblExpecting);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblApplication);
            this.Controls.Add(this.pictureBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DatabaseNewer";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DatabaseNewer";
            this.Load += new System.EventHandler(this.DatabaseNewer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
