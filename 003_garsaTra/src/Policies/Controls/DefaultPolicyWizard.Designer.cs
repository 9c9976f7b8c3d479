namespace garsaTra.Policies.Controls
{
    partial class DefaultPolicyWizard
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefaultPolicyWizard));
            this.wizControl = new DevExpress.XtraWizard.WizardControl();
            this.pageWelcome = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.label2 = new System.Windows.Forms.Label();
            this.pageSelectDay = new DevExpress.XtraWizard.WizardPage();
            this.cbStartPayWeek = new System.Windows.Forms.ComboBox();
            this.label22 = new System.Windows.Forms.Label();
            this.pbDayOfWeek = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pageComplete = new DevExpress.XtraWizard.CompletionWizardPage();
            this.label5 = new System.Windows.Forms.Label();
            this.lnkAdvanced = new System.Windows.Forms.LinkLabel();
            this.pageWeekly = new DevExpress.XtraWizard.WizardPage();
            this.pnlWeekly = new System.Windows.Forms.Panel();
            this.chkUseWeekly = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.pageDaily = new DevExpress.XtraWizard.WizardPage();
            this.chkDaily = new System.Windows.Forms.CheckBox();
            this.pnlDaily = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.wizControl)).BeginInit();
            this.wizControl.SuspendLayout();
            this.pageWelcome.SuspendLayout();
            this.pageSelectDay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDayOfWeek)).BeginInit();
            this.pageComplete.SuspendLayout();
            this.pageWeekly.SuspendLayout();
            this.pageDaily.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizControl
            // 
            this.wizControl.Controls.Add(this.pageWelcome);
            this.wizControl.Controls.Add(this.pageSelectDay);
            this.wizControl.Controls.Add(this.pageComplete);
            this.wizControl.Controls.Add(this.pageWeekly);
            this.wizControl.Controls.Add(this.pageDaily);
            this.wizControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizControl.Location = new System.Drawing.Point(0, 0);
            this.wizControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.wizControl.LookAndFeel.UseWindowsXPTheme = true;
            this.wizControl.Name = "wizControl";
            this.wizControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.pageWelcome,
            this.pageSelectDay,
            this.pageWeekly,
            this.pageDaily,
            this.pageComplete});
            this.wizControl.ShowHeaderImage = true;
            this.wizControl.Size = new System.Drawing.Size(609, 435);
            this.wizControl.Text = "Default Policy Configuration Wizard";
            this.wizControl.WizardStyle = DevExpress.XtraWizard.WizardStyle.WizardAero;
            this.wizControl.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.wizControl_SelectedPageChanged);
            this.wizControl.FinishClick += new System.ComponentModel.CancelEventHandler(this.wizControl_FinishClick);
            // 
            // pageWelcome
            // 
            this.pageWelcome.Controls.Add(this.label2);
            this.pageWelcome.Enabled = true;
            this.pageWelcome.MinimumSize = new System.Drawing.Size(539, 218);
            this.pageWelcome.Name = "pageWelcome";
            this.pageWelcome.Size = new System.Drawing.Size(549, 273);
            this.pageWelcome.Text = "Welcome to the Policy Configuration Wizard";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(549, 273);
            this.label2.TabIndex = 2;
            this.label2.Text = resources.GetString("label2.Text");
            // 
            // pageSelectDay
            // 
            this.pageSelectDay.Controls.Add(this.cbStartPayWeek);
            this.pageSelectDay.Controls.Add(this.label22);
            this.pageSelectDay.Controls.Add(this.pbDayOfWeek);
            this.pageSelectDay.Controls.Add(this.label1);
            this.pageSelectDay.DescriptionText = "Policies are calculated based on the start of your work week.";
            this.pageSelectDay.Enabled = true;
            this.pageSelectDay.Name = "pageSelectDay";
            this.pageSelectDay.Size = new System.Drawing.Size(549, 273);
            this.pageSelectDay.Text = "Select the first day of your work week";
            // 
            // cbStartPayWeek
            // 
            this.cbStartPayWeek.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStartPayWeek.Location = new System.Drawing.Point(60, 52);
            this.cbStartPayWeek.Name = "cbStartPayWeek";
            this.cbStartPayWeek.Size = new System.Drawing.Size(207, 21);
            this.cbStartPayWeek.TabIndex = 20;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.BackColor = System.Drawing.Color.Transparent;
            this.label22.Location = new System.Drawing.Point(57, 36);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(168, 13);
            this.label22.TabIndex = 19;
            this.label22.Text = "The first day of your work week is:";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbDayOfWeek
            // 
            this.pbDayOfWeek.BackColor = System.Drawing.Color.Transparent;
            this.pbDayOfWeek.Location = new System.Drawing.Point(6, 25);
            this.pbDayOfWeek.Name = "pbDayOfWeek";
            this.pbDayOfWeek.Size = new System.Drawing.Size(48, 48);
            this.pbDayOfWeek.TabIndex = 1;
            this.pbDayOfWeek.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(294, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Policies are calculated based on the start of your work week.";
            // 
            // pageComplete
            // 
            this.pageComplete.Controls.Add(this.label5);
            this.pageComplete.Controls.Add(this.lnkAdvanced);
            this.pageComplete.Enabled = true;
            this.pageComplete.Name = "pageComplete";
            this.pageComplete.Size = new System.Drawing.Size(549, 273);
            this.pageComplete.Text = "Policy Summary";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label5.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(0, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(549, 253);
            this.label5.TabIndex = 1;
            this.label5.Text = resources.GetString("label5.Text");
            // 
            // lnkAdvanced
            // 
            this.lnkAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.lnkAdvanced.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lnkAdvanced.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkAdvanced.Location = new System.Drawing.Point(0, 253);
            this.lnkAdvanced.Name = "lnkAdvanced";
            this.lnkAdvanced.Size = new System.Drawing.Size(549, 20);
            this.lnkAdvanced.TabIndex = 0;
            this.lnkAdvanced.TabStop = true;
            this.lnkAdvanced.Text = "Advanced Policy Options";
            this.lnkAdvanced.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lnkAdvanced.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAdvanced_LinkClicked);
            // 
            // pageWeekly
            // 
            this.pageWeekly.Controls.Add(this.pnlWeekly);
            this.pageWeekly.Controls.Add(this.chkUseWeekly);
            this.pageWeekly.Controls.Add(this.label3);
            this.pageWeekly.Enabled = true;
            this.pageWeekly.Name = "pageWeekly";
            this.pageWeekly.Size = new System.Drawing.Size(549, 273);
            this.pageWeekly.Text = "Weekly Overtime";
            // 
            // pnlWeekly
            // 
            this.pnlWeekly.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlWeekly.BackColor = System.Drawing.Color.Transparent;
            this.pnlWeekly.Location = new System.Drawing.Point(6, 58);
            this.pnlWeekly.Name = "pnlWeekly";
            this.pnlWeekly.Size = new System.Drawing.Size(540, 212);
            this.pnlWeekly.TabIndex = 2;
            // 
            // chkUseWeekly
            // 
            this.chkUseWeekly.AutoSize = true;
            this.chkUseWeekly.BackColor = System.Drawing.Color.Transparent;
            this.chkUseWeekly.Location = new System.Drawing.Point(6, 35);
            this.chkUseWeekly.Name = "chkUseWeekly";
            this.chkUseWeekly.Size = new System.Drawing.Size(246, 17);
            this.chkUseWeekly.TabIndex = 1;
            this.chkUseWeekly.Text = "Use weekly overtime policy in time calculations";
            this.chkUseWeekly.UseVisualStyleBackColor = false;
            this.chkUseWeekly.CheckedChanged += new System.EventHandler(this.chkUseWeekly_CheckedChanged);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(533, 32);
            this.label3.TabIndex = 0;
            this.label3.Text = "This policy tells TimeSummit whether or not weekly overtime should be calculated.  You can customize the values for this policy, if necessary.";
            // 
            // pageDaily
            // 
            this.pageDaily.Controls.Add(this.chkDaily);
            this.pageDaily.Controls.Add(this.pnlDaily);
            this.pageDaily.Controls.Add(this.label4);
            this.pageDaily.Enabled = true;
            this.pageDaily.Name = "pageDaily";
            this.pageDaily.Size = new System.Drawing.Size(549, 273);
            this.pageDaily.Text = "Daily Overtime";
            // 
            // chkDaily
            // 
            this.chkDaily.AutoSize = true;
            this.chkDaily.BackColor = System.Drawing.Color.Transparent;
            this.chkDaily.Location = new System.Drawing.Point(6, 37);
            this.chkDaily.Name = "chkDaily";
            this.chkDaily.Size = new System.Drawing.Size(234, 17);
            this.chkDaily.TabIndex = 6;
            this.chkDaily.Text = "Use daily overtime policy in time calculations";
            this.chkDaily.UseVisualStyleBackColor = false;
            this.chkDaily.CheckedChanged += new System.EventHandler(this.chkDaily_CheckedChanged);
            // 
            // pnlDaily
            // 
            this.pnlDaily.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDaily.BackColor = System.Drawing.Color.Transparent;
            this.pnlDaily.Location = new System.Drawing.Point(6, 60);
            this.pnlDaily.Name = "pnlDaily";
            this.pnlDaily.Size = new System.Drawing.Size(540, 212);
            this.pnlDaily.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(3, 2);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(533, 32);
            this.label4.TabIndex = 3;
            this.label4.Text = "This policy tells TimeSummit whether or not daily overtime should be calculated.  You can customize the values for this policy, if necessary.";
            // 
            // DefaultPolicyWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(609, 435);
            this.Controls.Add(this.wizControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(615, 463);
            this.MinimumSize = new System.Drawing.Size(615, 463);
            this.Name = "DefaultPolicyWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.wizControl)).EndInit();
            this.wizControl.ResumeLayout(false);
            this.pageWelcome.ResumeLayout(false);
            this.pageSelectDay.ResumeLayout(false);
            this.pageSelectDay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDayOfWeek)).EndInit();
            this.pageComplete.ResumeLayout(false);
            this.pageWeekly.ResumeLayout(false);
            this.pageWeekly.PerformLayout();
            this.pageDaily.ResumeLayout(false);
            this.pageDaily.PerformLayout();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraWizard.WizardControl wizControl;
        private DevExpress.XtraWizard.WelcomeWizardPage pageWelcome;
        private DevExpress.XtraWizard.WizardPage pageSelectDay;
        private DevExpress.XtraWizard.CompletionWizardPage pageComplete;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pbDayOfWeek;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbStartPayWeek;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.LinkLabel lnkAdvanced;
        private DevExpress.XtraWizard.WizardPage pageWeekly;
        private DevExpress.XtraWizard.WizardPage pageDaily;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkUseWeekly;
        private System.Windows.Forms.Panel pnlWeekly;
        private System.Windows.Forms.Panel pnlDaily;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkDaily;
        private System.Windows.Forms.Label label5;
    }
}
