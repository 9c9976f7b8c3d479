namespace garsaTra.Policies.AdvancedAutoLunchPolicy
{
    partial class AdvancedAutoLunchForm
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
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.uiDescriptionTextbox = new System.Windows.Forms.TextBox();
            this.uiCancelButton = new System.Windows.Forms.Button();
            this.uiOkButton = new System.Windows.Forms.Button();
            this.uiDescriptionErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.uiPositiveAdvancedAutoLunchUserControl = new garsaTra.Policies.AdvancedAutoLunchPolicy.PositiveAdvancedAutoLunchUserControl();
            this.uiNegativeAdvancedAutoLunchUserControl = new garsaTra.Policies.AdvancedAutoLunchPolicy.NegativeAdvancedAutoLunchUserControl();
            this.header2 = new garsaTra.Controls.Header();
            this.uiCumulativeBreakRadio = new System.Windows.Forms.RadioButton();
            this.uiUninterruptedBreakRadio = new System.Windows.Forms.RadioButton();
            this.uiPlaceholderLength = new garsaTra.Controls.TimeDurationBox();
            this.label7 = new System.Windows.Forms.Label();
            this.uiShiftLength = new garsaTra.Controls.TimeDurationBox();
            this.uiHoursWOBreak = new garsaTra.Controls.TimeDurationBox();
            this.uiMealLength = new garsaTra.Controls.TimeDurationBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uiDescriptionErrorProvider)).BeginInit();
            this.panel1.SuspendLayout();
            this.header2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Description:";
            // 
            // uiDescriptionTextbox
            // 
            this.uiDescriptionTextbox.Location = new System.Drawing.Point(108, 12);
            this.uiDescriptionTextbox.MaxLength = 100;
            this.uiDescriptionTextbox.Name = "uiDescriptionTextbox";
            this.uiDescriptionTextbox.Size = new System.Drawing.Size(349, 20);
            this.uiDescriptionTextbox.TabIndex = 1;
            // 
            // uiCancelButton
            // 
            this.uiCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uiCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uiCancelButton.Location = new System.Drawing.Point(432, 364);
            this.uiCancelButton.Name = "uiCancelButton";
            this.uiCancelButton.Size = new System.Drawing.Size(75, 23);
            this.uiCancelButton.TabIndex = 4;
            this.uiCancelButton.Text = "&Cancel";
            this.uiCancelButton.UseVisualStyleBackColor = true;
            this.uiCancelButton.Click += new System.EventHandler(this.uiCancelButton_Click);
            // 
            // uiOkButton
            // 
            this.uiOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uiOkButton.Location = new System.Drawing.Point(351, 364);
            this.uiOkButton.Name = "uiOkButton";
            this.uiOkButton.Size = new System.Drawing.Size(75, 23);
            this.uiOkButton.TabIndex = 3;
            this.uiOkButton.Text = "&OK";
            this.uiOkButton.UseVisualStyleBackColor = true;
            this.uiOkButton.Click += new System.EventHandler(this.uiOkButton_Click);
            // 
            // uiDescriptionErrorProvider
            // 
            this.uiDescriptionErrorProvider.ContainerControl = this;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.uiPositiveAdvancedAutoLunchUserControl);
            this.panel1.Controls.Add(this.uiNegativeAdvancedAutoLunchUserControl);
            this.panel1.Location = new System.Drawing.Point(22, 238);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(479, 116);
            this.panel1.TabIndex = 5;
            // 
            // uiPositiveAdvancedAutoLunchUserControl
            // 
            this.uiPositiveAdvancedAutoLunchUserControl.AdvancedAutoLunchValues = null;
            this.uiPositiveAdvancedAutoLunchUserControl.Location = new System.Drawing.Point(6, 6);
            this.uiPositiveAdvancedAutoLunchUserControl.Name = "uiPositiveAdvancedAutoLunchUserControl";
            this.uiPositiveAdvancedAutoLunchUserControl.Size = new System.Drawing.Size(303, 54);
            this.uiPositiveAdvancedAutoLunchUserControl.TabIndex = 1;
            this.uiPositiveAdvancedAutoLunchUserControl.Visible = false;
            // 
            // uiNegativeAdvancedAutoLunchUserControl
            // 
            this.uiNegativeAdvancedAutoLunchUserControl.AdvancedAutoLunchValues = null;
            this.uiNegativeAdvancedAutoLunchUserControl.Location = new System.Drawing.Point(3, 3);
            this.uiNegativeAdvancedAutoLunchUserControl.Name = "uiNegativeAdvancedAutoLunchUserControl";
            this.uiNegativeAdvancedAutoLunchUserControl.Size = new System.Drawing.Size(243, 23);
            this.uiNegativeAdvancedAutoLunchUserControl.TabIndex = 0;
            // 
            // header2
            // 
            this.header2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.header2.BarColor = System.Drawing.SystemColors.ActiveCaption;
            this.header2.Controls.Add(this.uiCumulativeBreakRadio);
            this.header2.Controls.Add(this.uiUninterruptedBreakRadio);
            this.header2.Controls.Add(this.uiPlaceholderLength);
            this.header2.Controls.Add(this.label7);
            this.header2.Controls.Add(this.uiShiftLength);
            this.header2.Controls.Add(this.uiHoursWOBreak);
            this.header2.Controls.Add(this.uiMealLength);
            this.header2.Controls.Add(this.label3);
            this.header2.Controls.Add(this.label2);
            this.header2.Controls.Add(this.label4);
            this.header2.Heading = "Shift Details";
            this.header2.HeadingForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.header2.Location = new System.Drawing.Point(15, 59);
            this.header2.Name = "header2";
            this.header2.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
            this.header2.Size = new System.Drawing.Size(492, 179);
            this.header2.TabIndex = 2;
            // 
            // uiCumulativeBreakRadio
            // 
            this.uiCumulativeBreakRadio.AutoSize = true;
            this.uiCumulativeBreakRadio.Checked = true;
            this.uiCumulativeBreakRadio.Location = new System.Drawing.Point(13, 136);
            this.uiCumulativeBreakRadio.Name = "uiCumulativeBreakRadio";
            this.uiCumulativeBreakRadio.Size = new System.Drawing.Size(144, 17);
            this.uiCumulativeBreakRadio.TabIndex = 13;
            this.uiCumulativeBreakRadio.TabStop = true;
            this.uiCumulativeBreakRadio.Text = "Cumulative time for break";
            this.uiCumulativeBreakRadio.UseVisualStyleBackColor = true;
            // 
            // uiUninterruptedBreakRadio
            // 
            this.uiUninterruptedBreakRadio.AutoSize = true;
            this.uiUninterruptedBreakRadio.Location = new System.Drawing.Point(13, 159);
            this.uiUninterruptedBreakRadio.Name = "uiUninterruptedBreakRadio";
            this.uiUninterruptedBreakRadio.Size = new System.Drawing.Size(156, 17);
            this.uiUninterruptedBreakRadio.TabIndex = 12;
            this.uiUninterruptedBreakRadio.Text = "Uninterrupted time for break";
            this.uiUninterruptedBreakRadio.UseVisualStyleBackColor = true;
            // 
            // uiPlaceholderLength
            // 
            this.uiPlaceholderLength.Location = new System.Drawing.Point(106, 101);
            this.uiPlaceholderLength.Name = "uiPlaceholderLength";
            this.uiPlaceholderLength.Size = new System.Drawing.Size(100, 20);
            this.uiPlaceholderLength.TabIndex = 7;
            this.uiPlaceholderLength.Text = "0h 00m";
            this.uiPlaceholderLength.Value = 0;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(10, 104);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(84, 13);
            this.label7.TabIndex = 6;
            this.label7.Text = "Break threshold:";
            // 
            // uiShiftLength
            // 
            this.uiShiftLength.Location = new System.Drawing.Point(106, 23);
            this.uiShiftLength.Name = "uiShiftLength";
            this.uiShiftLength.Size = new System.Drawing.Size(100, 20);
            this.uiShiftLength.TabIndex = 1;
            this.uiShiftLength.Text = "0h 00m";
            this.uiShiftLength.Value = 0;
            // 
            // uiHoursWOBreak
            // 
            this.uiHoursWOBreak.Location = new System.Drawing.Point(106, 49);
            this.uiHoursWOBreak.Name = "uiHoursWOBreak";
            this.uiHoursWOBreak.Size = new System.Drawing.Size(100, 20);
            this.uiHoursWOBreak.TabIndex = 3;
            this.uiHoursWOBreak.Text = "0h 00m";
            this.uiHoursWOBreak.Value = 0;
            // 
            // uiMealLength
            // 
            this.uiMealLength.Location = new System.Drawing.Point(106, 75);
            this.uiMealLength.Name = "uiMealLength";
            this.uiMealLength.Size = new System.Drawing.Size(100, 20);
            this.uiMealLength.TabIndex = 5;
            this.uiMealLength.Text = "0h 00m";
            this.uiMealLength.Value = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 26);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(63, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Shift length:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(90, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Hours w/o break:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 78);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Meal length:";
            // 
            // AdvancedAutoLunchForm
            // 
            this.AcceptButton = this.uiOkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.uiCancelButton;
            this.ClientSize = new System.Drawing.Size(519, 399);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.uiOkButton);
            this.Controls.Add(this.uiCancelButton);
            this.Controls.Add(this.header2);
            this.Controls.Add(this.uiDescriptionTextbox);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedAutoLunchForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Untitled - Advanced Auto Lunch";
            this.Shown += new System.EventHandler(this.AdvancedAutoLunchForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.uiDescriptionErrorProvider)).EndInit();
            this.panel1.ResumeLayout(false);
            this.header2.ResumeLayout(false);
            this.header2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox uiDescriptionTextbox;
        private System.Windows.Forms.Label label2;
        private garsaTra.Controls.Header header2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button uiCancelButton;
        private System.Windows.Forms.Button uiOkButton;
        private garsaTra.Controls.TimeDurationBox uiMealLength;
        private garsaTra.Controls.TimeDurationBox uiShiftLength;
        private garsaTra.Controls.TimeDurationBox uiHoursWOBreak;
        private System.Windows.Forms.ErrorProvider uiDescriptionErrorProvider;
        private garsaTra.Controls.TimeDurationBox uiPlaceholderLength;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton uiCumulativeBreakRadio;
        private System.Windows.Forms.RadioButton uiUninterruptedBreakRadio;
        private System.Windows.Forms.Panel panel1;
        private NegativeAdvancedAutoLunchUserControl uiNegativeAdvancedAutoLunchUserControl;
        private PositiveAdvancedAutoLunchUserControl uiPositiveAdvancedAutoLunchUserControl;
    }
}
