namespace garsaTra.Controls
{
    partial class SelectionList
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_entity != null)
                {
                    _entity.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ttTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.hdrTopLabel = new Header();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlBottomMid = new System.Windows.Forms.Panel();
            this.cbExpenseType = new System.Windows.Forms.ComboBox();
            this.pnlBottomLeft = new System.Windows.Forms.Panel();
            this.lblLeftLabel = new System.Windows.Forms.Label();
            this.pnlBottomRight = new System.Windows.Forms.Panel();
            this.pnlTop.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlBottomMid.SuspendLayout();
            this.pnlBottomLeft.SuspendLayout();
            this.pnlBottomRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAdd
            // 
            this.btnAdd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Location = new System.Drawing.Point(7, 1);
            this.btnAdd.Margin = new System.Windows.Forms.Padding(0);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(21, 21);
            this.btnAdd.TabIndex = 94;
            this.btnAdd.Tag = "Add";
            this.ttTooltip.SetToolTip(this.btnAdd, "Add category...");
            // 
            // btnEdit
            // 
            this.btnEdit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEdit.Location = new System.Drawing.Point(32, 1);
            this.btnEdit.Margin = new System.Windows.Forms.Padding(0);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(21, 21);
            this.btnEdit.TabIndex = 95;
            this.btnEdit.Tag = "Edit";
            this.ttTooltip.SetToolTip(this.btnEdit, "Add category...");
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.hdrTopLabel);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(380, 15);
            this.pnlTop.TabIndex = 96;
            // 
            // hdrTopLabel
            // 
            this.hdrTopLabel.BarColor = System.Drawing.SystemColors.ControlLight;
            this.hdrTopLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hdrTopLabel.Heading = "Expense Type";
            this.hdrTopLabel.HeadingForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.hdrTopLabel.Location = new System.Drawing.Point(0, 0);
            this.hdrTopLabel.Name = "hdrTopLabel";
            this.hdrTopLabel.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
            this.hdrTopLabel.Size = new System.Drawing.Size(380, 15);
            this.hdrTopLabel.TabIndex = 92;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.pnlBottomMid);
            this.pnlBottom.Controls.Add(this.pnlBottomLeft);
            this.pnlBottom.Controls.Add(this.pnlBottomRight);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBottom.Location = new System.Drawing.Point(0, 15);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(380, 24);
            this.pnlBottom.TabIndex = 97;
            // 
            // pnlBottomMid
            // 
            this.pnlBottomMid.Controls.Add(this.cbExpenseType);
            this.pnlBottomMid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBottomMid.Location = new System.Drawing.Point(47, 0);
            this.pnlBottomMid.Name = "pnlBottomMid";
            this.pnlBottomMid.Size = new System.Drawing.Size(275, 24);
            this.pnlBottomMid.TabIndex = 98;
            // 
            // cbExpenseType
            // 
            this.cbExpenseType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbExpenseType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cbExpenseType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbExpenseType.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.cbExpenseType.Location = new System.Drawing.Point(6, 2);
            this.cbExpenseType.Name = "cbExpenseType";
            this.cbExpenseType.Size = new System.Drawing.Size(263, 21);
            this.cbExpenseType.TabIndex = 92;
            // 
            // pnlBottomLeft
            // 
            this.pnlBottomLeft.Controls.Add(this.lblLeftLabel);
            this.pnlBottomLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlBottomLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlBottomLeft.Name = "pnlBottomLeft";
            this.pnlBottomLeft.Size = new System.Drawing.Size(47, 24);
            this.pnlBottomLeft.TabIndex = 97;
            // 
            // lblLeftLabel
            // 
            this.lblLeftLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLeftLabel.AutoSize = true;
            this.lblLeftLabel.Location = new System.Drawing.Point(6, 5);
            this.lblLeftLabel.Name = "lblLeftLabel";
            this.lblLeftLabel.Size = new System.Drawing.Size(35, 13);
            this.lblLeftLabel.TabIndex = 93;
            this.lblLeftLabel.Text = "label1";
            this.lblLeftLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlBottomRight
            // 
            this.pnlBottomRight.Controls.Add(this.btnEdit);
            this.pnlBottomRight.Controls.Add(this.btnAdd);
            this.pnlBottomRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlBottomRight.Location = new System.Drawing.Point(322, 0);
            this.pnlBottomRight.Name = "pnlBottomRight";
            this.pnlBottomRight.Size = new System.Drawing.Size(58, 24);
            this.pnlBottomRight.TabIndex = 99;
            // 
            // SelectionList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTop);
            this.Name = "SelectionList";
            this.Size = new System.Drawing.Size(380, 39);
            this.pnlTop.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottomMid.ResumeLayout(false);
            this.pnlBottomLeft.ResumeLayout(false);
            this.pnlBottomLeft.PerformLayout();
            this.pnlBottomRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ToolTip ttTooltip;
        private Header hdrTopLabel;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Panel pnlBottomRight;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Panel pnlBottomMid;
        private System.Windows.Forms.ComboBox cbExpenseType;
        private System.Windows.Forms.Panel pnlBottomLeft;
        private System.Windows.Forms.Label lblLeftLabel;
        private System.Windows.Forms.Button btnEdit;
    }
}
