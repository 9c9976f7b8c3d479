namespace garsaTra.Policies.Controls
{
    partial class SpecialDayOfWeekOTValues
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chkOT = new System.Windows.Forms.CheckBox();
            this.lblWeekday = new System.Windows.Forms.Label();
            this.chkOT2 = new System.Windows.Forms.CheckBox();
            this.erpError = new System.Windows.Forms.ErrorProvider(this.components);
            this.chkExclude = new System.Windows.Forms.CheckBox();
            this.tdbOT2 = new garsaTra.Controls.TimeDurationBox();
            this.tdbOT = new garsaTra.Controls.TimeDurationBox();
            ((System.ComponentModel.ISupportInitialize)(this.erpError)).BeginInit();
            this.SuspendLayout();
            // 
            // chkOT
            // 
            this.chkOT.AutoSize = true;
            this.chkOT.Location = new System.Drawing.Point(106, 6);
            this.chkOT.Name = "chkOT";
            this.chkOT.Size = new System.Drawing.Size(15, 14);
            this.chkOT.TabIndex = 9;
            this.chkOT.UseVisualStyleBackColor = true;
            this.chkOT.CheckStateChanged += new System.EventHandler(this.CheckChanged);
            // 
            // lblWeekday
            // 
            this.lblWeekday.AutoSize = true;
            this.lblWeekday.Location = new System.Drawing.Point(3, 6);
            this.lblWeekday.Name = "lblWeekday";
            this.lblWeekday.Size = new System.Drawing.Size(64, 13);
            this.lblWeekday.TabIndex = 8;
            this.lblWeekday.Text = "Wednesday";
            // 
            // chkOT2
            // 
            this.chkOT2.AutoSize = true;
            this.chkOT2.Location = new System.Drawing.Point(233, 6);
            this.chkOT2.Name = "chkOT2";
            this.chkOT2.Size = new System.Drawing.Size(15, 14);
            this.chkOT2.TabIndex = 11;
            this.chkOT2.UseVisualStyleBackColor = true;
            this.chkOT2.CheckStateChanged += new System.EventHandler(this.CheckChanged);
            // 
            // erpError
            // 
            this.erpError.ContainerControl = this;
            // 
            // chkExclude
            // 
            this.chkExclude.AutoSize = true;
            this.chkExclude.Location = new System.Drawing.Point(363, 6);
            this.chkExclude.Name = "chkExclude";
            this.chkExclude.Size = new System.Drawing.Size(15, 14);
            this.chkExclude.TabIndex = 15;
            this.chkExclude.UseVisualStyleBackColor = true;
            this.chkExclude.Visible = false;
            this.chkExclude.CheckedChanged += new System.EventHandler(this.CheckChanged);
            // 
            // tdbOT2
            // 
            this.tdbOT2.Location = new System.Drawing.Point(254, 3);
            this.tdbOT2.Name = "tdbOT2";
            this.tdbOT2.Size = new System.Drawing.Size(87, 20);
            this.tdbOT2.TabIndex = 14;
            this.tdbOT2.Text = "0h 00m";
            this.tdbOT2.Value = 0;
            this.tdbOT2.TextChanged += new System.EventHandler(this.ValueChanged);
            // 
            // tdbOT
            // 
            this.tdbOT.Location = new System.Drawing.Point(127, 3);
            this.tdbOT.Name = "tdbOT";
            this.tdbOT.Size = new System.Drawing.Size(87, 20);
            this.tdbOT.TabIndex = 13;
            this.tdbOT.Text = "0h 00m";
            this.tdbOT.Value = 0;
            this.tdbOT.TextChanged += new System.EventHandler(this.ValueChanged);
            // 
            // SpecialDayOfWeekOTValues
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.chkExclude);
            this.Controls.Add(this.tdbOT2);
            this.Controls.Add(this.tdbOT);
            this.Controls.Add(this.chkOT);
            this.Controls.Add(this.lblWeekday);
            this.Controls.Add(this.chkOT2);
            this.Name = "SpecialDayOfWeekOTValues";
            this.Size = new System.Drawing.Size(396, 26);
            this.Load += new System.EventHandler(this.SpecialDayOfWeekOTValues_Load);
            ((System.ComponentModel.ISupportInitialize)(this.erpError)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkOT;
        private System.Windows.Forms.Label lblWeekday;
        private System.Windows.Forms.CheckBox chkOT2;
        private garsaTra.Controls.TimeDurationBox tdbOT;
        private garsaTra.Controls.TimeDurationBox tdbOT2;
        private System.Windows.Forms.ErrorProvider erpError;
        private System.Windows.Forms.CheckBox chkExclude;
    }
}
