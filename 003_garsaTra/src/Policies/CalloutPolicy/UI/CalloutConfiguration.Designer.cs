namespace garsaTra.Policies.CalloutPolicy.UI
{
    partial class CalloutConfiguration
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
            this.components = new System.ComponentModel.Container();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.uiSpecialEndTime = new garsaTra.Controls.TimeEntry();
            this.uiSpecialStartTime = new garsaTra.Controls.TimeEntry();
            this.uiSpecialRate = new System.Windows.Forms.ComboBox();
            this.uiSpecialMinimumHours = new garsaTra.Controls.TimeDurationBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.uiSpecialPayCode = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.uiStandardRate = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.uiStandardPayCode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.uiCostCode = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uiErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.garsaTraDataSet1 = new garsaTra.DataLayer.garsaTraDataSet();
            this.uiStandardMinimumHours = new garsaTra.Controls.TimeDurationBox();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.garsaTraDataSet1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.uiSpecialEndTime);
            this.groupBox2.Controls.Add(this.uiSpecialStartTime);
            this.groupBox2.Controls.Add(this.uiSpecialRate);
            this.groupBox2.Controls.Add(this.uiSpecialMinimumHours);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.uiSpecialPayCode);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Location = new System.Drawing.Point(24, 157);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(400, 177);
            this.groupBox2.TabIndex = 20;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Special Callout";
            // 
            // uiSpecialEndTime
            // 
            this.uiSpecialEndTime.CompareTime = null;
            this.uiSpecialEndTime.Date = new System.DateTime(((long)(0)));
            this.uiSpecialEndTime.IsStartTime = true;
            this.uiSpecialEndTime.IsValidTime = true;
            this.uiSpecialEndTime.Location = new System.Drawing.Point(131, 50);
            this.uiSpecialEndTime.Name = "uiSpecialEndTime";
            this.uiSpecialEndTime.Size = new System.Drawing.Size(64, 20);
            this.uiSpecialEndTime.TabIndex = 5;
            this.uiSpecialEndTime.Text = "3:00 AM";
            this.uiSpecialEndTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.uiSpecialEndTime.Title = "End Time";
            this.uiSpecialEndTime.Value = new System.DateTime(1, 1, 1, 3, 0, 0, 0);
            this.uiSpecialEndTime.TextChanged += new System.EventHandler(this.uiSpecialEnd_TextChanged);
            // 
            // uiSpecialStartTime
            // 
            this.uiSpecialStartTime.CompareTime = null;
            this.uiSpecialStartTime.Date = new System.DateTime(((long)(0)));
            this.uiSpecialStartTime.IsStartTime = true;
            this.uiSpecialStartTime.IsValidTime = true;
            this.uiSpecialStartTime.Location = new System.Drawing.Point(131, 20);
            this.uiSpecialStartTime.Name = "uiSpecialStartTime";
            this.uiSpecialStartTime.Size = new System.Drawing.Size(64, 20);
            this.uiSpecialStartTime.TabIndex = 4;
            this.uiSpecialStartTime.Text = "10:00 PM";
            this.uiSpecialStartTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.uiSpecialStartTime.Title = "Start Time";
            this.uiSpecialStartTime.Value = new System.DateTime(1, 1, 1, 22, 0, 0, 0);
            this.uiSpecialStartTime.TextChanged += new System.EventHandler(this.uiSpecialStart_TextChanged);
            // 
            // uiSpecialRate
            // 
            this.uiSpecialRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uiSpecialRate.FormattingEnabled = true;
            this.uiSpecialRate.Items.AddRange(new object[] {
            "Regular",
            "Overtime",
            "Double Time"});
            this.uiSpecialRate.Location = new System.Drawing.Point(131, 109);
            this.uiSpecialRate.Name = "uiSpecialRate";
            this.uiSpecialRate.Size = new System.Drawing.Size(209, 21);
            this.uiSpecialRate.TabIndex = 7;
            this.uiSpecialRate.TextChanged += new System.EventHandler(this.uiSpecialRate_TextChanged);
            this.uiSpecialRate.Validating += new System.ComponentModel.CancelEventHandler(this.uiOffShiftRate_Validating);
            // 
            // uiSpecialMinimumHours
            // 
            this.uiSpecialMinimumHours.Location = new System.Drawing.Point(131, 137);
            this.uiSpecialMinimumHours.Name = "uiSpecialMinimumHours";
            this.uiSpecialMinimumHours.Size = new System.Drawing.Size(64, 20);
            this.uiSpecialMinimumHours.TabIndex = 8;
            this.uiSpecialMinimumHours.Text = "1h 00m";
            this.uiSpecialMinimumHours.Value = 60;
            this.uiSpecialMinimumHours.TextChanged += new System.EventHandler(this.uiSpecialMinimumHours_TextChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(15, 28);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(58, 13);
            this.label9.TabIndex = 15;
            this.label9.Text = "Start Time:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(15, 58);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(55, 13);
            this.label8.TabIndex = 14;
            this.label8.Text = "End Time:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(15, 141);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(106, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "Minimum Hours Paid:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(15, 113);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(30, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "Rate";
            // 
            // uiSpecialPayCode
            // 
            this.uiSpecialPayCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uiSpecialPayCode.FormattingEnabled = true;
            this.uiSpecialPayCode.Location = new System.Drawing.Point(131, 77);
            this.uiSpecialPayCode.Name = "uiSpecialPayCode";
            this.uiSpecialPayCode.Size = new System.Drawing.Size(209, 21);
            this.uiSpecialPayCode.TabIndex = 6;
            this.uiSpecialPayCode.SelectedValueChanged += new System.EventHandler(this.uiSpecialPayCode_SelectedValueChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(15, 86);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "Pay Code";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.uiStandardMinimumHours);
            this.groupBox1.Controls.Add(this.uiStandardRate);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.uiStandardPayCode);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(24, 30);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(400, 121);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Standard Callout";
            // 
            // uiStandardRate
            // 
            this.uiStandardRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uiStandardRate.FormattingEnabled = true;
            this.uiStandardRate.Items.AddRange(new object[] {
            "Regular",
            "Overtime",
            "Double Time"});
            this.uiStandardRate.Location = new System.Drawing.Point(131, 52);
            this.uiStandardRate.Name = "uiStandardRate";
            this.uiStandardRate.Size = new System.Drawing.Size(209, 21);
            this.uiStandardRate.TabIndex = 2;
            this.uiStandardRate.TextChanged += new System.EventHandler(this.uiStandardRate_TextChanged);
            this.uiStandardRate.Validating += new System.ComponentModel.CancelEventHandler(this.uiScheduledShiftRate_Validating);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(15, 82);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(106, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Minimum Hours Paid:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 54);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(33, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Rate:";
            // 
            // uiStandardPayCode
            // 
            this.uiStandardPayCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uiStandardPayCode.FormattingEnabled = true;
            this.uiStandardPayCode.Location = new System.Drawing.Point(131, 23);
            this.uiStandardPayCode.Name = "uiStandardPayCode";
            this.uiStandardPayCode.Size = new System.Drawing.Size(209, 21);
            this.uiStandardPayCode.TabIndex = 1;
            this.uiStandardPayCode.SelectedValueChanged += new System.EventHandler(this.uiStandardPayCode_SelectedValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Pay Code:";
            // 
            // uiCostCode
            // 
            this.uiCostCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uiCostCode.FormattingEnabled = true;
            this.uiCostCode.Location = new System.Drawing.Point(132, 4);
            this.uiCostCode.Name = "uiCostCode";
            this.uiCostCode.Size = new System.Drawing.Size(232, 21);
            this.uiCostCode.TabIndex = 0;
            this.uiCostCode.SelectedValueChanged += new System.EventHandler(this.uiCostCode_SelectedValueChanged);
            this.uiCostCode.Validating += new System.ComponentModel.CancelEventHandler(this.uiCostCode_Validating);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 13);
            this.label1.TabIndex = 17;
            this.label1.Text = "Cost Code:";
            // 
            // uiErrorProvider
            // 
            this.uiErrorProvider.ContainerControl = this;
            // 
            // garsaTraDataSet1
            // 
            this.garsaTraDataSet1.DataSetName = "garsaTraDataSet";
            this.garsaTraDataSet1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // uiStandardMinimumHours
            // 
            this.uiStandardMinimumHours.Location = new System.Drawing.Point(131, 82);
            this.uiStandardMinimumHours.Name = "uiStandardMinimumHours";
            this.uiStandardMinimumHours.Size = new System.Drawing.Size(64, 20);
            this.uiStandardMinimumHours.TabIndex = 16;
            this.uiStandardMinimumHours.Text = "1h 00m";
            this.uiStandardMinimumHours.Value = 60;
            this.uiStandardMinimumHours.TextChanged += new System.EventHandler(this.uiStandardMinimumHours_TextChanged);
            // 
            // CalloutConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.uiCostCode);
            this.Controls.Add(this.label1);
            this.MaximumSize = new System.Drawing.Size(450, 350);
            this.MinimumSize = new System.Drawing.Size(450, 350);
            this.Name = "CalloutConfiguration";
            this.Size = new System.Drawing.Size(450, 350);
            this.Load += new System.EventHandler(this.CalloutConfiguration_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.garsaTraDataSet1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox uiSpecialPayCode;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox uiStandardPayCode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox uiCostCode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ErrorProvider uiErrorProvider;
        private garsaTra.DataLayer.garsaTraDataSet garsaTraDataSet1;
        private garsaTra.Controls.TimeDurationBox uiSpecialMinimumHours;
        private System.Windows.Forms.ComboBox uiSpecialRate;
        private System.Windows.Forms.ComboBox uiStandardRate;
        private garsaTra.Controls.TimeEntry uiSpecialStartTime;
        private garsaTra.Controls.TimeEntry uiSpecialEndTime;
        private garsaTra.Controls.TimeDurationBox uiStandardMinimumHours;
    }
}
