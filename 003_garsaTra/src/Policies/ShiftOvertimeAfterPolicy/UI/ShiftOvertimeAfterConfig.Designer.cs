namespace garsaTra.Policies.ShiftOvertimeAfterPolicy.UI
{
    partial class ShiftOvertimeAfterConfig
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.uiOT1CheckBox = new System.Windows.Forms.CheckBox();
            this.uiOT2CheckBox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uiOT1AfterTimeEntryBox = new Janus.Windows.CalendarCombo.CalendarCombo();
            this.uiOT2AfterTimeEntryBox = new Janus.Windows.CalendarCombo.CalendarCombo();
            this.SuspendLayout();
            // 
            // uiOT1CheckBox
            // 
            this.uiOT1CheckBox.AutoSize = true;
            this.uiOT1CheckBox.Location = new System.Drawing.Point(13, 19);
            this.uiOT1CheckBox.Name = "uiOT1CheckBox";
            this.uiOT1CheckBox.Size = new System.Drawing.Size(78, 17);
            this.uiOT1CheckBox.TabIndex = 0;
            this.uiOT1CheckBox.Text = "Hours after";
            this.uiOT1CheckBox.UseVisualStyleBackColor = true;
            this.uiOT1CheckBox.CheckedChanged += new System.EventHandler(this.uiOT1CheckBox_CheckedChanged);
            // 
            // uiOT2CheckBox
            // 
            this.uiOT2CheckBox.AutoSize = true;
            this.uiOT2CheckBox.Location = new System.Drawing.Point(13, 51);
            this.uiOT2CheckBox.Name = "uiOT2CheckBox";
            this.uiOT2CheckBox.Size = new System.Drawing.Size(78, 17);
            this.uiOT2CheckBox.TabIndex = 1;
            this.uiOT2CheckBox.Text = "Hours after";
            this.uiOT2CheckBox.UseVisualStyleBackColor = true;
            this.uiOT2CheckBox.CheckedChanged += new System.EventHandler(this.uiOT2CheckBox_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(164, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(187, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "will be calculated as Overtime (\"OT1\")";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(164, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(187, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "will be calculated as Overtime (\"OT2\")";
            // 
            // uiOT1AfterTimeEntryBox
            // 
            this.uiOT1AfterTimeEntryBox.CustomFormat = "h:mm tt";
            this.uiOT1AfterTimeEntryBox.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Custom;
            this.uiOT1AfterTimeEntryBox.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
            this.uiOT1AfterTimeEntryBox.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2003;
            this.uiOT1AfterTimeEntryBox.EditStyle = Janus.Windows.CalendarCombo.EditStyle.Free;
            this.uiOT1AfterTimeEntryBox.Enabled = false;
            this.uiOT1AfterTimeEntryBox.Location = new System.Drawing.Point(94, 17);
            this.uiOT1AfterTimeEntryBox.Name = "uiOT1AfterTimeEntryBox";
            this.uiOT1AfterTimeEntryBox.ShowDropDown = false;
            this.uiOT1AfterTimeEntryBox.Size = new System.Drawing.Size(64, 20);
            this.uiOT1AfterTimeEntryBox.TabIndex = 8;
            this.uiOT1AfterTimeEntryBox.Value = new System.DateTime(2014, 1, 28, 8, 0, 0, 0);
            this.uiOT1AfterTimeEntryBox.TextChanged += new System.EventHandler(this.uiOT1AfterTimeEntryBox_TextChanged);
            // 
            // uiOT2AfterTimeEntryBox
            // 
            this.uiOT2AfterTimeEntryBox.CustomFormat = "h:mm tt";
            this.uiOT2AfterTimeEntryBox.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Custom;
            this.uiOT2AfterTimeEntryBox.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
            this.uiOT2AfterTimeEntryBox.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2003;
            this.uiOT2AfterTimeEntryBox.EditStyle = Janus.Windows.CalendarCombo.EditStyle.Free;
            this.uiOT2AfterTimeEntryBox.Enabled = false;
            this.uiOT2AfterTimeEntryBox.Location = new System.Drawing.Point(94, 49);
            this.uiOT2AfterTimeEntryBox.Name = "uiOT2AfterTimeEntryBox";
            this.uiOT2AfterTimeEntryBox.ShowDropDown = false;
            this.uiOT2AfterTimeEntryBox.Size = new System.Drawing.Size(64, 20);
            this.uiOT2AfterTimeEntryBox.TabIndex = 9;
            this.uiOT2AfterTimeEntryBox.Value = new System.DateTime(2014, 1, 28, 8, 0, 0, 0);
            this.uiOT2AfterTimeEntryBox.TextChanged += new System.EventHandler(this.uiOT2AfterTimeEntryBox_TextChanged);
            // 
            // ShiftOvertimeAfterConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uiOT2AfterTimeEntryBox);
            this.Controls.Add(this.uiOT1AfterTimeEntryBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uiOT2CheckBox);
            this.Controls.Add(this.uiOT1CheckBox);
            this.Name = "ShiftOvertimeAfterConfig";
            this.Size = new System.Drawing.Size(526, 234);
            this.Load += new System.EventHandler(this.ShiftOvertimeAfterConfig_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox uiOT1CheckBox;
        private System.Windows.Forms.CheckBox uiOT2CheckBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private Janus.Windows.CalendarCombo.CalendarCombo uiOT1AfterTimeEntryBox;
        private Janus.Windows.CalendarCombo.CalendarCombo uiOT2AfterTimeEntryBox;
    }
}
