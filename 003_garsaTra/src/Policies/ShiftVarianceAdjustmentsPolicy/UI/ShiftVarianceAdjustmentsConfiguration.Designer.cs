using System.ComponentModel;
using System.Windows.Forms;

namespace garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.UI
{
  public partial class ShiftVarianceAdjustmentsConfiguration : IPolicyRuleConfigurationControl 
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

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
      this.uiShiftStopVarianceHeader = new garsaTra.Controls.Header();
      this.uiShiftStopVarianceAfter = new System.Windows.Forms.NumericUpDown();
      this.uiShiftStopVarianceBefore = new System.Windows.Forms.NumericUpDown();
      this.uiShiftStopVarianceMessageLabel = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.uiShiftStartVarianceHeader = new garsaTra.Controls.Header();
      this.uiShiftStartVarianceAfter = new System.Windows.Forms.NumericUpDown();
      this.uiShiftStartVarianceBefore = new System.Windows.Forms.NumericUpDown();
      this.uiShiftStartVarianceMessageLabel = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.lblBeginBetween = new System.Windows.Forms.Label();
      this.uiShiftStopVarianceHeader.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.uiShiftStopVarianceAfter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.uiShiftStopVarianceBefore)).BeginInit();
      this.uiShiftStartVarianceHeader.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.uiShiftStartVarianceAfter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.uiShiftStartVarianceBefore)).BeginInit();
      this.SuspendLayout();
      // 
      // uiShiftStopVarianceHeader
      // 
      this.uiShiftStopVarianceHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.uiShiftStopVarianceHeader.BarColor = System.Drawing.SystemColors.ControlText;
      this.uiShiftStopVarianceHeader.Controls.Add(this.uiShiftStopVarianceAfter);
      this.uiShiftStopVarianceHeader.Controls.Add(this.uiShiftStopVarianceBefore);
      this.uiShiftStopVarianceHeader.Controls.Add(this.uiShiftStopVarianceMessageLabel);
      this.uiShiftStopVarianceHeader.Controls.Add(this.label7);
      this.uiShiftStopVarianceHeader.Controls.Add(this.label6);
      this.uiShiftStopVarianceHeader.Controls.Add(this.label3);
      this.uiShiftStopVarianceHeader.Controls.Add(this.label2);
      this.uiShiftStopVarianceHeader.Heading = "Shift Stop Variance";
      this.uiShiftStopVarianceHeader.HeadingForeColor = System.Drawing.SystemColors.ControlDarkDark;
      this.uiShiftStopVarianceHeader.Location = new System.Drawing.Point(3, 185);
      this.uiShiftStopVarianceHeader.Name = "uiShiftStopVarianceHeader";
      this.uiShiftStopVarianceHeader.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
      this.uiShiftStopVarianceHeader.Size = new System.Drawing.Size(472, 184);
      this.uiShiftStopVarianceHeader.TabIndex = 4;
      // 
      // uiShiftStopVarianceAfter
      // 
      this.uiShiftStopVarianceAfter.Location = new System.Drawing.Point(316, 30);
      this.uiShiftStopVarianceAfter.Maximum = new decimal(new int[] {
            29,
            0,
            0,
            0});
      this.uiShiftStopVarianceAfter.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
      this.uiShiftStopVarianceAfter.Name = "uiShiftStopVarianceAfter";
      this.uiShiftStopVarianceAfter.Size = new System.Drawing.Size(56, 20);
      this.uiShiftStopVarianceAfter.TabIndex = 30;
      this.uiShiftStopVarianceAfter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.uiShiftStopVarianceAfter.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
      this.uiShiftStopVarianceAfter.ValueChanged += new System.EventHandler(this.uiShiftStopVarianceAfter_ValueChanged);
      // 
      // uiShiftStopVarianceBefore
      // 
      this.uiShiftStopVarianceBefore.Location = new System.Drawing.Point(67, 30);
      this.uiShiftStopVarianceBefore.Maximum = new decimal(new int[] {
            29,
            0,
            0,
            0});
      this.uiShiftStopVarianceBefore.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
      this.uiShiftStopVarianceBefore.Name = "uiShiftStopVarianceBefore";
      this.uiShiftStopVarianceBefore.Size = new System.Drawing.Size(56, 20);
      this.uiShiftStopVarianceBefore.TabIndex = 29;
      this.uiShiftStopVarianceBefore.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.uiShiftStopVarianceBefore.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
      this.uiShiftStopVarianceBefore.ValueChanged += new System.EventHandler(this.uiShiftStopVarianceBefore_ValueChanged);
      // 
      // uiShiftStopVarianceMessageLabel
      // 
      this.uiShiftStopVarianceMessageLabel.Location = new System.Drawing.Point(14, 69);
      this.uiShiftStopVarianceMessageLabel.Name = "uiShiftStopVarianceMessageLabel";
      this.uiShiftStopVarianceMessageLabel.Size = new System.Drawing.Size(445, 100);
      this.uiShiftStopVarianceMessageLabel.TabIndex = 7;
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(378, 34);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(43, 13);
      this.label7.TabIndex = 6;
      this.label7.Text = "minutes";
      this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(128, 34);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(43, 13);
      this.label6.TabIndex = 5;
      this.label6.Text = "minutes";
      this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(278, 34);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(32, 13);
      this.label3.TabIndex = 3;
      this.label3.Text = "After:";
      this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(14, 34);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(41, 13);
      this.label2.TabIndex = 2;
      this.label2.Text = "Before:";
      this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // uiShiftStartVarianceHeader
      // 
      this.uiShiftStartVarianceHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.uiShiftStartVarianceHeader.BarColor = System.Drawing.SystemColors.ControlText;
      this.uiShiftStartVarianceHeader.Controls.Add(this.uiShiftStartVarianceAfter);
      this.uiShiftStartVarianceHeader.Controls.Add(this.uiShiftStartVarianceBefore);
      this.uiShiftStartVarianceHeader.Controls.Add(this.uiShiftStartVarianceMessageLabel);
      this.uiShiftStartVarianceHeader.Controls.Add(this.label5);
      this.uiShiftStartVarianceHeader.Controls.Add(this.label4);
      this.uiShiftStartVarianceHeader.Controls.Add(this.label1);
      this.uiShiftStartVarianceHeader.Controls.Add(this.lblBeginBetween);
      this.uiShiftStartVarianceHeader.Heading = "Shift Start Variance";
      this.uiShiftStartVarianceHeader.HeadingForeColor = System.Drawing.SystemColors.ControlDarkDark;
      this.uiShiftStartVarianceHeader.Location = new System.Drawing.Point(3, 12);
      this.uiShiftStartVarianceHeader.Name = "uiShiftStartVarianceHeader";
      this.uiShiftStartVarianceHeader.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
      this.uiShiftStartVarianceHeader.Size = new System.Drawing.Size(472, 167);
      this.uiShiftStartVarianceHeader.TabIndex = 3;
      // 
      // uiShiftStartVarianceAfter
      // 
      this.uiShiftStartVarianceAfter.Location = new System.Drawing.Point(316, 22);
      this.uiShiftStartVarianceAfter.Maximum = new decimal(new int[] {
            29,
            0,
            0,
            0});
      this.uiShiftStartVarianceAfter.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
      this.uiShiftStartVarianceAfter.Name = "uiShiftStartVarianceAfter";
      this.uiShiftStartVarianceAfter.Size = new System.Drawing.Size(56, 20);
      this.uiShiftStartVarianceAfter.TabIndex = 30;
      this.uiShiftStartVarianceAfter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.uiShiftStartVarianceAfter.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
      this.uiShiftStartVarianceAfter.ValueChanged += new System.EventHandler(this.uiShiftStartVarianceAfter_ValueChanged);
      // 
      // uiShiftStartVarianceBefore
      // 
      this.uiShiftStartVarianceBefore.Location = new System.Drawing.Point(67, 22);
      this.uiShiftStartVarianceBefore.Maximum = new decimal(new int[] {
            29,
            0,
            0,
            0});
      this.uiShiftStartVarianceBefore.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
      this.uiShiftStartVarianceBefore.Name = "uiShiftStartVarianceBefore";
      this.uiShiftStartVarianceBefore.Size = new System.Drawing.Size(56, 20);
      this.uiShiftStartVarianceBefore.TabIndex = 29;
      this.uiShiftStartVarianceBefore.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.uiShiftStartVarianceBefore.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
      this.uiShiftStartVarianceBefore.ValueChanged += new System.EventHandler(this.uiShiftStartVarianceBefore_ValueChanged);
      // 
      // uiShiftStartVarianceMessageLabel
      // 
      this.uiShiftStartVarianceMessageLabel.Location = new System.Drawing.Point(14, 60);
      this.uiShiftStartVarianceMessageLabel.Name = "uiShiftStartVarianceMessageLabel";
      this.uiShiftStartVarianceMessageLabel.Size = new System.Drawing.Size(445, 100);
      this.uiShiftStartVarianceMessageLabel.TabIndex = 6;
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(378, 26);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(43, 13);
      this.label5.TabIndex = 5;
      this.label5.Text = "minutes";
      this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(129, 26);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(43, 13);
      this.label4.TabIndex = 4;
      this.label4.Text = "minutes";
      this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(278, 26);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(32, 13);
      this.label1.TabIndex = 3;
      this.label1.Text = "After:";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lblBeginBetween
      // 
      this.lblBeginBetween.AutoSize = true;
      this.lblBeginBetween.Location = new System.Drawing.Point(14, 26);
      this.lblBeginBetween.Name = "lblBeginBetween";
      this.lblBeginBetween.Size = new System.Drawing.Size(41, 13);
      this.lblBeginBetween.TabIndex = 2;
      this.lblBeginBetween.Text = "Before:";
      this.lblBeginBetween.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // ShiftVarianceAdjustmentsConfiguration
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this.uiShiftStopVarianceHeader);
      this.Controls.Add(this.uiShiftStartVarianceHeader);
      this.Name = "ShiftVarianceAdjustmentsConfiguration";
      this.Size = new System.Drawing.Size(487, 385);
      this.Load += new System.EventHandler(this.ShiftVarianceAdjustmentsConfiguration_Load);
      this.uiShiftStopVarianceHeader.ResumeLayout(false);
      this.uiShiftStopVarianceHeader.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.uiShiftStopVarianceAfter)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.uiShiftStopVarianceBefore)).EndInit();
      this.uiShiftStartVarianceHeader.ResumeLayout(false);
      this.uiShiftStartVarianceHeader.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.uiShiftStartVarianceAfter)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.uiShiftStartVarianceBefore)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    private garsaTra.Controls.Header uiShiftStartVarianceHeader;
    private Label lblBeginBetween;
    private Label label1;
    private Label label5;
    private Label label4;
    private garsaTra.Controls.Header uiShiftStopVarianceHeader;
    private Label label7;
    private Label label6;
    private Label label3;
    private Label label2;
    private Label uiShiftStartVarianceMessageLabel;
    private Label uiShiftStopVarianceMessageLabel;
    private NumericUpDown uiShiftStartVarianceAfter;
    private NumericUpDown uiShiftStartVarianceBefore;
    private NumericUpDown uiShiftStopVarianceAfter;
    private NumericUpDown uiShiftStopVarianceBefore;
  }
}
