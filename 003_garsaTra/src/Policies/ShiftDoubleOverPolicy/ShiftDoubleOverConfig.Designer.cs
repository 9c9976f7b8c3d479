namespace garsaTra.Policies.ShiftDoubleOverPolicy
{
    partial class ShiftDoubleOverConfig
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
            this.label1 = new System.Windows.Forms.Label();
            this.cbNextShift = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "The next shift is ";
            // 
            // cbNextShift
            // 
            this.cbNextShift.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNextShift.FormattingEnabled = true;
            this.cbNextShift.Location = new System.Drawing.Point(93, 11);
            this.cbNextShift.Name = "cbNextShift";
            this.cbNextShift.Size = new System.Drawing.Size(139, 21);
            this.cbNextShift.TabIndex = 1;
            this.cbNextShift.SelectedIndexChanged += new System.EventHandler(this.cbNextShift_SelectedIndexChanged);
            // 
            // ShiftDoubleOverConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbNextShift);
            this.Controls.Add(this.label1);
            this.Name = "ShiftDoubleOverConfig";
            this.Size = new System.Drawing.Size(339, 176);
            this.Load += new System.EventHandler(this.ShiftDoubleOverConfig_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbNextShift;
    }
}
