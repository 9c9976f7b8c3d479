namespace garsaTra.Policies.DailyOvertimePolicy
{
    partial class DailyRuleConfiguration
    {
        private System.ComponentModel.Container components = null;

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
            this.label2 = new System.Windows.Forms.Label();
            this.lblOvertimeMax = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.tdbRegularMax = new garsaTra.Controls.TimeDurationBox();
            this.tdbOvertimeMax = new garsaTra.Controls.TimeDurationBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblError = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label2.Location = new System.Drawing.Point(8, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "Regular Max:";
            // 
            // lblOvertimeMax
            // 
            this.lblOvertimeMax.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblOvertimeMax.Location = new System.Drawing.Point(8, 40);
            this.lblOvertimeMax.Name = "lblOvertimeMax";
            this.lblOvertimeMax.Size = new System.Drawing.Size(80, 20);
            this.lblOvertimeMax.TabIndex = 3;
            this.lblOvertimeMax.Text = "Overtime Max:";
            // 
            // label4
            // 
            this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4.Location = new System.Drawing.Point(0, 72);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(224, 32);
            this.label4.TabIndex = 8;
            this.label4.Text = "To disable a calculation set it to zero.";
            // 
            // tdbRegularMax
            // 
            this.tdbRegularMax.Location = new System.Drawing.Point(70, 13);
            this.tdbRegularMax.Name = "tdbRegularMax";
            this.tdbRegularMax.Size = new System.Drawing.Size(48, 20);
            this.tdbRegularMax.TabIndex = 2;
            this.tdbRegularMax.Text = "8h 00m";
            this.tdbRegularMax.Value = 480;
            this.tdbRegularMax.TextChanged += new System.EventHandler(this.tdbRegularMax_TextChanged);
            // 
            // tdbOvertimeMax
            // 
            this.tdbOvertimeMax.Location = new System.Drawing.Point(85, 42);
            this.tdbOvertimeMax.Name = "tdbOvertimeMax";
            this.tdbOvertimeMax.Size = new System.Drawing.Size(59, 20);
            this.tdbOvertimeMax.TabIndex = 3;
            this.tdbOvertimeMax.Text = "12h 00m";
            this.tdbOvertimeMax.Value = 720;
            this.tdbOvertimeMax.TextChanged += new System.EventHandler(this.tdbOvertimeMax_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(3, 90);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(182, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "To disable a calculation set it to zero.";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 45);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(67, 13);
            this.label6.TabIndex = 21;
            this.label6.Text = "All time after:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(150, 45);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(198, 13);
            this.label8.TabIndex = 20;
            this.label8.Text = "will be calculated as Doubletime (\"OT2\")";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(124, 15);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(187, 13);
            this.label7.TabIndex = 18;
            this.label7.Text = "will be calculated as Overtime (\"OT1\")";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 15);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(57, 13);
            this.label9.TabIndex = 19;
            this.label9.Text = "Time after:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 121);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(337, 26);
            this.label1.TabIndex = 26;
            this.label1.Text = "You can enter time in decimal, or hours/minutes.\r\nFor example, \"2.5\" and \"2h 30m\" both represent two-and-a-half hours.";
            // 
            // lblError
            // 
            this.lblError.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblError.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblError.Location = new System.Drawing.Point(0, 172);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(334, 30);
            this.lblError.TabIndex = 25;
            this.lblError.Text = "If you enter a Doubletime value, it must be greater than the Overtime value.";
            this.lblError.Visible = false;
            // 
            // DailyRuleConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tdbOvertimeMax);
            this.Controls.Add(this.tdbRegularMax);
            this.MaximumSize = new System.Drawing.Size(450, 350);
            this.MinimumSize = new System.Drawing.Size(450, 350);
            this.Name = "DailyRuleConfiguration";
            this.Size = new System.Drawing.Size(450, 350);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblOvertimeMax;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private garsaTra.Controls.TimeDurationBox tdbOvertimeMax;
        private garsaTra.Controls.TimeDurationBox tdbRegularMax;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblError;
    }
}
