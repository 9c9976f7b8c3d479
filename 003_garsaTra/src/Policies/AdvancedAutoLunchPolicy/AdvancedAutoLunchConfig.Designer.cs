namespace garsaTra.Policies.AdvancedAutoLunchPolicy
{
    partial class AdvancedAutoLunchConfig
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _policyDataBindingSource.Dispose();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.uiAdvancedAutoLunchGridEx = new Janus.Windows.GridEX.GridEX();
            this.panel1 = new System.Windows.Forms.Panel();
            this.uiHourCounterLabel = new System.Windows.Forms.Label();
            this.uiAddButton = new System.Windows.Forms.Button();
            this.uiEditButton = new System.Windows.Forms.Button();
            this.uiDeleteButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uiAdvancedAutoLunchGridEx)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uiAdvancedAutoLunchGridEx
            // 
            this.uiAdvancedAutoLunchGridEx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiAdvancedAutoLunchGridEx.Location = new System.Drawing.Point(0, 0);
            this.uiAdvancedAutoLunchGridEx.Name = "uiAdvancedAutoLunchGridEx";
            this.uiAdvancedAutoLunchGridEx.Size = new System.Drawing.Size(450, 314);
            this.uiAdvancedAutoLunchGridEx.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.uiHourCounterLabel);
            this.panel1.Controls.Add(this.uiAddButton);
            this.panel1.Controls.Add(this.uiEditButton);
            this.panel1.Controls.Add(this.uiDeleteButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 314);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(450, 36);
            this.panel1.TabIndex = 1;
            // 
            // uiHourCounterLabel
            // 
            this.uiHourCounterLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiHourCounterLabel.AutoSize = true;
            this.uiHourCounterLabel.Location = new System.Drawing.Point(3, 12);
            this.uiHourCounterLabel.Name = "uiHourCounterLabel";
            this.uiHourCounterLabel.Size = new System.Drawing.Size(113, 13);
            this.uiHourCounterLabel.TabIndex = 0;
            this.uiHourCounterLabel.Text = "Shift Total: 0/24 hours";
            this.uiHourCounterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uiAddButton
            // 
            this.uiAddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uiAddButton.Location = new System.Drawing.Point(210, 7);
            this.uiAddButton.Name = "uiAddButton";
            this.uiAddButton.Size = new System.Drawing.Size(75, 23);
            this.uiAddButton.TabIndex = 1;
            this.uiAddButton.Text = "&Add...";
            this.uiAddButton.UseVisualStyleBackColor = true;
            this.uiAddButton.Click += new System.EventHandler(this.uiAddButton_Click);
            // 
            // uiEditButton
            // 
            this.uiEditButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uiEditButton.Enabled = false;
            this.uiEditButton.Location = new System.Drawing.Point(291, 7);
            this.uiEditButton.Name = "uiEditButton";
            this.uiEditButton.Size = new System.Drawing.Size(75, 23);
            this.uiEditButton.TabIndex = 2;
            this.uiEditButton.Text = "&Edit...";
            this.uiEditButton.UseVisualStyleBackColor = true;
            this.uiEditButton.Click += new System.EventHandler(this.uiEditButton_Click);
            // 
            // uiDeleteButton
            // 
            this.uiDeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uiDeleteButton.Enabled = false;
            this.uiDeleteButton.Location = new System.Drawing.Point(372, 7);
            this.uiDeleteButton.Name = "uiDeleteButton";
            this.uiDeleteButton.Size = new System.Drawing.Size(75, 23);
            this.uiDeleteButton.TabIndex = 3;
            this.uiDeleteButton.Text = "&Delete";
            this.uiDeleteButton.UseVisualStyleBackColor = true;
            this.uiDeleteButton.Click += new System.EventHandler(this.uiDeleteButton_Click);
            // 
            // AdvancedAutoLunchConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uiAdvancedAutoLunchGridEx);
            this.Controls.Add(this.panel1);
            this.MaximumSize = new System.Drawing.Size(450, 350);
            this.MinimumSize = new System.Drawing.Size(450, 350);
            this.Name = "AdvancedAutoLunchConfig";
            this.Size = new System.Drawing.Size(450, 350);
            this.Load += new System.EventHandler(this.AdvancedAutoLunchConfig_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uiAdvancedAutoLunchGridEx)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Janus.Windows.GridEX.GridEX uiAdvancedAutoLunchGridEx;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button uiAddButton;
        private System.Windows.Forms.Button uiEditButton;
        private System.Windows.Forms.Button uiDeleteButton;
        private System.Windows.Forms.Label uiHourCounterLabel;
    }
}
