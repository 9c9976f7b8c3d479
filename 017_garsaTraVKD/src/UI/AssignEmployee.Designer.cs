namespace garsaTra.VKD.UI
{
    partial class AssignEmployee
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pbEmployee = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbEmployee = new System.Windows.Forms.ComboBox();
            this.btnAssign = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbVKDGroup = new System.Windows.Forms.ComboBox();
            this.lblVKDGroup = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.lblCollectorOnly = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbEmployee)).BeginInit();
            this.SuspendLayout();
            // 
            // pbEmployee
            // 
            this.pbEmployee.Location = new System.Drawing.Point(12, 12);
            this.pbEmployee.Name = "pbEmployee";
            this.pbEmployee.Size = new System.Drawing.Size(48, 48);
            this.pbEmployee.TabIndex = 0;
            this.pbEmployee.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(77, 80);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Employee:";
            // 
            // cbEmployee
            // 
            this.cbEmployee.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cbEmployee.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbEmployee.FormattingEnabled = true;
            this.cbEmployee.Location = new System.Drawing.Point(161, 77);
            this.cbEmployee.Name = "cbEmployee";
            this.cbEmployee.Size = new System.Drawing.Size(256, 21);
            this.cbEmployee.TabIndex = 2;
            // 
            // btnAssign
            // 
            this.btnAssign.Location = new System.Drawing.Point(261, 174);
            this.btnAssign.Name = "btnAssign";
            this.btnAssign.Size = new System.Drawing.Size(75, 23);
            this.btnAssign.TabIndex = 3;
            this.btnAssign.Text = "&Assign";
            this.btnAssign.UseVisualStyleBackColor = true;
            this.btnAssign.Click += new System.EventHandler(this.btnAssign_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(342, 174);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cbVKDGroup
            // 
            this.cbVKDGroup.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cbVKDGroup.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbVKDGroup.FormattingEnabled = true;
            this.cbVKDGroup.Location = new System.Drawing.Point(161, 107);
            this.cbVKDGroup.Name = "cbVKDGroup";
            this.cbVKDGroup.Size = new System.Drawing.Size(256, 21);
            this.cbVKDGroup.TabIndex = 5;
            this.cbVKDGroup.SelectedIndexChanged += new System.EventHandler(this.cbVKDGroup_SelectedIndexChanged);
            // 
            // lblVKDGroup
            // 
            this.lblVKDGroup.AutoSize = true;
            this.lblVKDGroup.Location = new System.Drawing.Point(77, 110);
            this.lblVKDGroup.Name = "lblVKDGroup";
            this.lblVKDGroup.Size = new System.Drawing.Size(78, 13);
            this.lblVKDGroup.TabIndex = 6;
            this.lblVKDGroup.Text = "Cost Code Set:";
            // 
            // lblHeader
            // 
            this.lblHeader.Location = new System.Drawing.Point(77, 12);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(340, 48);
            this.lblHeader.TabIndex = 7;
            this.lblHeader.Text = "Header";
            // 
            // lblCollectorOnly
            // 
            this.lblCollectorOnly.Location = new System.Drawing.Point(161, 135);
            this.lblCollectorOnly.Name = "lblCollectorOnly";
            this.lblCollectorOnly.Size = new System.Drawing.Size(256, 29);
            this.lblCollectorOnly.TabIndex = 8;
            this.lblCollectorOnly.Text = "This is a system group that doesn't contain any cost codes.";
            this.lblCollectorOnly.Visible = false;
            // 
            // AssignEmployee
            // 
            this.AcceptButton = this.btnAssign;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(429, 209);
            this.Controls.Add(this.lblCollectorOnly);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.lblVKDGroup);
            this.Controls.Add(this.cbVKDGroup);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAssign);
            this.Controls.Add(this.cbEmployee);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pbEmployee);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AssignEmployee";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AssignEmployee";
            this.Load += new System.EventHandler(this.AssignEmployee_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbEmployee)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pbEmployee;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbEmployee;
        private System.Windows.Forms.Button btnAssign;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ComboBox cbVKDGroup;
        private System.Windows.Forms.Label lblVKDGroup;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Label lblCollectorOnly;
    }
}
