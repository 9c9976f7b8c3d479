namespace garsaTra.Policies.ConsecutiveDayPolicy
{
   partial class ConsecutiveDayConfig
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
         this.lblError = new System.Windows.Forms.Label();
         this.panel2 = new System.Windows.Forms.Panel();
         this.label1 = new System.Windows.Forms.Label();
         this.label2 = new System.Windows.Forms.Label();
         this.label3 = new System.Windows.Forms.Label();
         this.label6 = new System.Windows.Forms.Label();
         this.sdvSeventh = new garsaTra.Policies.Controls.SpecialDayOfWeekOTValues();
         this.sdvSixth = new garsaTra.Policies.Controls.SpecialDayOfWeekOTValues();
         this.panel2.SuspendLayout();
         this.SuspendLayout();
         // 
         // lblError
         // 
         this.lblError.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblError.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
         this.lblError.Location = new System.Drawing.Point(-3, 154);
         this.lblError.Margin = new System.Windows.Forms.Padding(5);
         this.lblError.Name = "lblError";
         this.lblError.Padding = new System.Windows.Forms.Padding(5);
         this.lblError.Size = new System.Drawing.Size(371, 53);
         this.lblError.TabIndex = 1;
         this.lblError.Text = "For each selected day, the \"Overtime starts at\" value must be less than the \"Doubletime starts at value.\"  If a day is selected, you can't set both values to 0.";
         this.lblError.Visible = false;
         // 
         // panel2
         // 
         this.panel2.BackColor = System.Drawing.SystemColors.ControlDark;
         this.panel2.Controls.Add(this.label1);
         this.panel2.Controls.Add(this.label2);
         this.panel2.Controls.Add(this.label3);
         this.panel2.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
         this.panel2.Location = new System.Drawing.Point(0, 0);
         this.panel2.Margin = new System.Windows.Forms.Padding(5);
         this.panel2.Name = "panel2";
         this.panel2.Size = new System.Drawing.Size(440, 22);
         this.panel2.TabIndex = 2;
         // 
         // label1
         // 
         this.label1.AutoSize = true;
         this.label1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label1.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
         this.label1.Location = new System.Drawing.Point(3, 5);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(27, 13);
         this.label1.TabIndex = 3;
         this.label1.Text = "Day";
         // 
         // label2
         // 
         this.label2.AutoSize = true;
         this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label2.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
         this.label2.Location = new System.Drawing.Point(104, 5);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(98, 13);
         this.label2.TabIndex = 4;
         this.label2.Text = "Overtime starts at";
         // 
         // label3
         // 
         this.label3.AutoSize = true;
         this.label3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label3.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
         this.label3.Location = new System.Drawing.Point(231, 5);
         this.label3.Name = "label3";
         this.label3.Size = new System.Drawing.Size(112, 13);
         this.label3.TabIndex = 5;
         this.label3.Text = "Doubletime starts at";
         // 
         // label6
         // 
         this.label6.AutoSize = true;
         this.label6.Location = new System.Drawing.Point(3, 114);
         this.label6.Name = "label6";
         this.label6.Size = new System.Drawing.Size(337, 26);
         this.label6.TabIndex = 24;
         this.label6.Text = "You can enter time in decimal, or hours/minutes.\r\nFor example, \"2.5\" and \"2h 30m\" both represent two-and-a-half hours.";
         // 
         // sdvSeventh
         // 
         this.sdvSeventh.BackColor = System.Drawing.Color.LightGray;
         this.sdvSeventh.DayOfWeek = "Seventh in a row";
         this.sdvSeventh.DisplayExcludedCheckBox = false;
         this.sdvSeventh.Excluded = false;
         this.sdvSeventh.Label = "Seventh in a row";
         this.sdvSeventh.Location = new System.Drawing.Point(0, 54);
         this.sdvSeventh.Name = "sdvSeventh";
         this.sdvSeventh.OverTime2Value = "f0";
         this.sdvSeventh.OverTimeValue = "f0";
         this.sdvSeventh.Size = new System.Drawing.Size(390, 30);
         this.sdvSeventh.TabIndex = 0;
         // 
         // sdvSixth
         // 
         this.sdvSixth.BackColor = System.Drawing.Color.Transparent;
         this.sdvSixth.DayOfWeek = "Sixth in a row";
         this.sdvSixth.DisplayExcludedCheckBox = false;
         this.sdvSixth.Excluded = false;
         this.sdvSixth.Label = "Sixth in a row";
         this.sdvSixth.Location = new System.Drawing.Point(0, 24);
         this.sdvSixth.Name = "sdvSixth";
         this.sdvSixth.OverTime2Value = "f0";
         this.sdvSixth.OverTimeValue = "f0";
         this.sdvSixth.Size = new System.Drawing.Size(390, 30);
         this.sdvSixth.TabIndex = 1;
         this.sdvSixth.Load += new System.EventHandler(this.sdvSixth_Load);
         // 
         // ConsecutiveDayConfig
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
         this.BackColor = System.Drawing.Color.Transparent;
         this.Controls.Add(this.label6);
         this.Controls.Add(this.panel2);
         this.Controls.Add(this.lblError);
         this.Controls.Add(this.sdvSeventh);
         this.Controls.Add(this.sdvSixth);
         this.MaximumSize = new System.Drawing.Size(450, 350);
         this.MinimumSize = new System.Drawing.Size(450, 350);
         this.Name = "ConsecutiveDayConfig";
         this.Size = new System.Drawing.Size(450, 350);
         this.Load += new System.EventHandler(this.ConsecutiveDayConfig_Load);
         this.panel2.ResumeLayout(false);
         this.panel2.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();
      }
      #endregion

      private garsaTra.Policies.Controls.SpecialDayOfWeekOTValues sdvSeventh;
      private garsaTra.Policies.Controls.SpecialDayOfWeekOTValues sdvSixth;
      private System.Windows.Forms.Label lblError;
      private System.Windows.Forms.Panel panel2;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.Label label6;
   }
}
