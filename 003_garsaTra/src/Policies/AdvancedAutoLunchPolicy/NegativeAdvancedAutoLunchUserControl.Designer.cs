namespace garsaTra.Policies.AdvancedAutoLunchPolicy
{
    partial class NegativeAdvancedAutoLunchUserControl
    {
        private System.ComponentModel.IContainer components;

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
            this.uiDeductTimeCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // uiDeductTimeCheckBox
            // 
            this.uiDeductTimeCheckBox.AutoSize = true;
            this.uiDeductTimeCheckBox.Location = new System.Drawing.Point(3, 3);
            this.uiDeductTimeCheckBox.Name = "uiDeductTimeCheckBox";
            this.uiDeductTimeCheckBox.Size = new System.Drawing.Size(240, 17);
            this.uiDeductTimeCheckBox.TabIndex = 15;
            this.uiDeductTimeCheckBox.Text = "Deduct meal length if break threshold not met";
            this.uiDeductTimeCheckBox.UseVisualStyleBackColor = true;
            this.uiDeductTimeCheckBox.CheckedChanged += new System.EventHandler(this.uiDeductTimeCheckBox_CheckedChanged);
            // 
            // NegativeAdvancedAutoLunchUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uiDeductTimeCheckBox);
            this.Name = "NegativeAdvancedAutoLunchUserControl";
            this.Size = new System.Drawing.Size(241, 23);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.CheckBox uiDeductTimeCheckBox;
    }
}
