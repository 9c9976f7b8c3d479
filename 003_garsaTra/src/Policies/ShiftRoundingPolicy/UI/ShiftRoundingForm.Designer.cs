namespace garsaTra.Policies.ShiftRoundingPolicy.UI
{
    partial class ShiftRoundingForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.hdrEndTime = new garsaTra.Controls.Header();
            this.jccShiftEnd = new Janus.Windows.CalendarCombo.CalendarCombo();
            this.jccEndEnd = new Janus.Windows.CalendarCombo.CalendarCombo();
            this.jccEndBegin = new Janus.Windows.CalendarCombo.CalendarCombo();
            this.chkAdjustEndTimes = new System.Windows.Forms.CheckBox();
            this.lblEndBetween = new System.Windows.Forms.Label();
            this.lblEndRoundTo = new System.Windows.Forms.Label();
            this.lblEndAnd = new System.Windows.Forms.Label();
            this.hdrStartTime = new garsaTra.Controls.Header();
            this.jccShiftStart = new Janus.Windows.CalendarCombo.CalendarCombo();
            this.jccStartEnd = new Janus.Windows.CalendarCombo.CalendarCombo();
            this.jccStartBegin = new Janus.Windows.CalendarCombo.CalendarCombo();
            this.lblBeginRoundTo = new System.Windows.Forms.Label();
            this.lblBeginAnd = new System.Windows.Forms.Label();
            this.chkAdjustStartTimes = new System.Windows.Forms.CheckBox();
            this.lblBeginBetween = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtShiftName = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.hdrEndTime.SuspendLayout();
            this.hdrStartTime.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // hdrEndTime
            // 
            this.hdrEndTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hdrEndTime.BarColor = System.Drawing.SystemColors.ControlText;
            this.hdrEndTime.Controls.Add(this.jccShiftEnd);
            this.hdrEndTime.Controls.Add(this.jccEndEnd);
            this.hdrEndTime.Controls.Add(this.jccEndBegin);
            this.hdrEndTime.Controls.Add(this.chkAdjustEndTimes);
            this.hdrEndTime.Controls.Add(this.lblEndBetween);
            this.hdrEndTime.Controls.Add(this.lblEndRoundTo);
            this.hdrEndTime.Controls.Add(this.lblEndAnd);
            this.hdrEndTime.Heading = "Shift End Time";
            this.hdrEndTime.HeadingForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.hdrEndTime.Location = new System.Drawing.Point(78, 157);
            this.hdrEndTime.Name = "hdrEndTime";
            this.hdrEndTime.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
            this.hdrEndTime.Size = new System.Drawing.Size(385, 126);
            this.hdrEndTime.TabIndex = 3;
            // 
            // jccShiftEnd
            // 
            this.jccShiftEnd.CustomFormat = garsaTra.Common.DateTimeMethods.GetShortTimePattern;
            this.jccShiftEnd.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Time;
            // 
            // 
            // 
            this.jccShiftEnd.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
            this.jccShiftEnd.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.jccShiftEnd.DropDownCalendar.Name = "";
            this.jccShiftEnd.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
            this.jccShiftEnd.DropDownCalendar.TabIndex = 0;
            this.jccShiftEnd.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2007;
            this.jccShiftEnd.EditStyle = Janus.Windows.CalendarCombo.EditStyle.Spin;
            this.jccShiftEnd.Enabled = false;
            this.jccShiftEnd.Location = new System.Drawing.Point(120, 72);
            this.jccShiftEnd.Name = "jccShiftEnd";
            this.jccShiftEnd.ShowDropDown = false;
            this.jccShiftEnd.Size = new System.Drawing.Size(64, 20);
            this.jccShiftEnd.TabIndex = 6;
            this.jccShiftEnd.Value = new System.DateTime(2007, 8, 14, 17, 0, 0, 0);
            // 
            // jccEndEnd
            // 
            this.jccEndEnd.CustomFormat = garsaTra.Common.DateTimeMethods.GetShortTimePattern;
            this.jccEndEnd.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Time;
            // 
            // 
            // 
            this.jccEndEnd.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
            this.jccEndEnd.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.jccEndEnd.DropDownCalendar.Name = "";
            this.jccEndEnd.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
            this.jccEndEnd.DropDownCalendar.TabIndex = 0;
            this.jccEndEnd.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2007;
            this.jccEndEnd.EditStyle = Janus.Windows.CalendarCombo.EditStyle.Spin;
            this.jccEndEnd.Enabled = false;
            this.jccEndEnd.Location = new System.Drawing.Point(224, 48);
            this.jccEndEnd.Name = "jccEndEnd";
            this.jccEndEnd.ShowDropDown = false;
            this.jccEndEnd.Size = new System.Drawing.Size(64, 20);
            this.jccEndEnd.TabIndex = 4;
            this.jccEndEnd.Value = new System.DateTime(2007, 8, 14, 18, 0, 0, 0);
            // 
            // jccEndBegin
            // 
            this.jccEndBegin.CustomFormat = garsaTra.Common.DateTimeMethods.GetShortTimePattern;
            this.jccEndBegin.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Time;
            // 
            // 
            // 
            this.jccEndBegin.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
            this.jccEndBegin.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.jccEndBegin.DropDownCalendar.Name = "";
            this.jccEndBegin.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
            this.jccEndBegin.DropDownCalendar.TabIndex = 0;
            this.jccEndBegin.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2007;
            this.jccEndBegin.EditStyle = Janus.Windows.CalendarCombo.EditStyle.Spin;
            this.jccEndBegin.Enabled = false;
            this.jccEndBegin.Location = new System.Drawing.Point(120, 48);
            this.jccEndBegin.Name = "jccEndBegin";
            this.jccEndBegin.ShowDropDown = false;
            this.jccEndBegin.Size = new System.Drawing.Size(64, 20);
            this.jccEndBegin.TabIndex = 2;
            this.jccEndBegin.Value = new System.DateTime(2007, 8, 14, 17, 0, 0, 0);
            // 
            // chkAdjustEndTimes
            // 
            this.chkAdjustEndTimes.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAdjustEndTimes.Location = new System.Drawing.Point(8, 16);
            this.chkAdjustEndTimes.Name = "chkAdjustEndTimes";
            this.chkAdjustEndTimes.Size = new System.Drawing.Size(184, 24);
            this.chkAdjustEndTimes.TabIndex = 0;
            this.chkAdjustEndTimes.Text = "Adjust end times (clock-outs)";
            this.chkAdjustEndTimes.CheckedChanged += new System.EventHandler(this.chkAdjustEndTimes_CheckedChanged);
            // 
            // lblEndBetween
            // 
            this.lblEndBetween.Enabled = false;
            this.lblEndBetween.Location = new System.Drawing.Point(8, 48);
            this.lblEndBetween.Name = "lblEndBetween";
            this.lblEndBetween.Size = new System.Drawing.Size(112, 20);
            this.lblEndBetween.TabIndex = 1;
            this.lblEndBetween.Text = "Clock-outs between:";
            this.lblEndBetween.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblEndRoundTo
            // 
            this.lblEndRoundTo.Enabled = false;
            this.lblEndRoundTo.Location = new System.Drawing.Point(8, 72);
            this.lblEndRoundTo.Name = "lblEndRoundTo";
            this.lblEndRoundTo.Size = new System.Drawing.Size(112, 20);
            this.lblEndRoundTo.TabIndex = 5;
            this.lblEndRoundTo.Text = "Will be rounded to:";
            this.lblEndRoundTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblEndAnd
            // 
            this.lblEndAnd.Enabled = false;
            this.lblEndAnd.Location = new System.Drawing.Point(192, 48);
            this.lblEndAnd.Name = "lblEndAnd";
            this.lblEndAnd.Size = new System.Drawing.Size(32, 20);
            this.lblEndAnd.TabIndex = 3;
            this.lblEndAnd.Text = "and";
            this.lblEndAnd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // hdrStartTime
            // 
            this.hdrStartTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hdrStartTime.BarColor = System.Drawing.SystemColors.ControlText;
            this.hdrStartTime.Controls.Add(this.jccShiftStart);
            this.hdrStartTime.Controls.Add(this.jccStartEnd);
            this.hdrStartTime.Controls.Add(this.jccStartBegin);
            this.hdrStartTime.Controls.Add(this.lblBeginRoundTo);
            this.hdrStartTime.Controls.Add(this.lblBeginAnd);
            this.hdrStartTime.Controls.Add(this.chkAdjustStartTimes);
            this.hdrStartTime.Controls.Add(this.lblBeginBetween);
            this.hdrStartTime.Heading = "Shift Start Time";
            this.hdrStartTime.HeadingForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.hdrStartTime.Location = new System.Drawing.Point(78, 47);
            this.hdrStartTime.Name = "hdrStartTime";
            this.hdrStartTime.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
            this.hdrStartTime.Size = new System.Drawing.Size(385, 104);
            this.hdrStartTime.TabIndex = 2;
            // 
            // jccShiftStart
            // 
            this.jccShiftStart.CustomFormat = garsaTra.Common.DateTimeMethods.GetShortTimePattern;
            this.jccShiftStart.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Time;
            // 
            // 
            // 
            this.jccShiftStart.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
            this.jccShiftStart.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.jccShiftStart.DropDownCalendar.Name = "";
            this.jccShiftStart.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
            this.jccShiftStart.DropDownCalendar.TabIndex = 0;
            this.jccShiftStart.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2007;
            this.jccShiftStart.EditStyle = Janus.Windows.CalendarCombo.EditStyle.Spin;
            this.jccShiftStart.Enabled = false;
            this.jccShiftStart.Location = new System.Drawing.Point(120, 72);
            this.jccShiftStart.Name = "jccShiftStart";
            this.jccShiftStart.ShowDropDown = false;
            this.jccShiftStart.Size = new System.Drawing.Size(64, 20);
            this.jccShiftStart.TabIndex = 6;
            this.jccShiftStart.Value = new System.DateTime(2007, 8, 14, 8, 0, 0, 0);
            // 
            // jccStartEnd
            // 
            this.jccStartEnd.CustomFormat = garsaTra.Common.DateTimeMethods.GetShortTimePattern;
            this.jccStartEnd.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Time;
            // 
            // 
            // 
            this.jccStartEnd.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
            this.jccStartEnd.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.jccStartEnd.DropDownCalendar.Name = "";
            this.jccStartEnd.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
            this.jccStartEnd.DropDownCalendar.TabIndex = 0;
            this.jccStartEnd.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2007;
            this.jccStartEnd.EditStyle = Janus.Windows.CalendarCombo.EditStyle.Spin;
            this.jccStartEnd.Enabled = false;
            this.jccStartEnd.Location = new System.Drawing.Point(224, 48);
            this.jccStartEnd.Name = "jccStartEnd";
            this.jccStartEnd.ShowDropDown = false;
            this.jccStartEnd.Size = new System.Drawing.Size(64, 20);
            this.jccStartEnd.TabIndex = 4;
            this.jccStartEnd.Value = new System.DateTime(2007, 8, 14, 8, 0, 0, 0);
            // 
            // jccStartBegin
            // 
            this.jccStartBegin.CustomFormat = garsaTra.Common.DateTimeMethods.GetShortTimePattern;
            this.jccStartBegin.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Time;
            // 
            // 
            // 
            this.jccStartBegin.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
            this.jccStartBegin.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.jccStartBegin.DropDownCalendar.Name = "";
            this.jccStartBegin.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
            this.jccStartBegin.DropDownCalendar.TabIndex = 0;
            this.jccStartBegin.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2007;
            this.jccStartBegin.EditStyle = Janus.Windows.CalendarCombo.EditStyle.Spin;
            this.jccStartBegin.Enabled = false;
            this.jccStartBegin.Location = new System.Drawing.Point(120, 48);
            this.jccStartBegin.Name = "jccStartBegin";
            this.jccStartBegin.ShowDropDown = false;
            this.jccStartBegin.Size = new System.Drawing.Size(64, 20);
            this.jccStartBegin.TabIndex = 2;
            this.jccStartBegin.Value = new System.DateTime(2007, 8, 14, 7, 0, 0, 0);
            // 
            // lblBeginRoundTo
            // 
            this.lblBeginRoundTo.Enabled = false;
            this.lblBeginRoundTo.Location = new System.Drawing.Point(8, 72);
            this.lblBeginRoundTo.Name = "lblBeginRoundTo";
            this.lblBeginRoundTo.Size = new System.Drawing.Size(100, 20);
            this.lblBeginRoundTo.TabIndex = 5;
            this.lblBeginRoundTo.Text = "Will be rounded to:";
            this.lblBeginRoundTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblBeginAnd
            // 
            this.lblBeginAnd.Enabled = false;
            this.lblBeginAnd.Location = new System.Drawing.Point(192, 48);
            this.lblBeginAnd.Name = "lblBeginAnd";
            this.lblBeginAnd.Size = new System.Drawing.Size(32, 20);
            this.lblBeginAnd.TabIndex = 3;
            this.lblBeginAnd.Text = "and";
            this.lblBeginAnd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkAdjustStartTimes
            // 
            this.chkAdjustStartTimes.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkAdjustStartTimes.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAdjustStartTimes.Location = new System.Drawing.Point(8, 16);
            this.chkAdjustStartTimes.Name = "chkAdjustStartTimes";
            this.chkAdjustStartTimes.Size = new System.Drawing.Size(184, 24);
            this.chkAdjustStartTimes.TabIndex = 0;
            this.chkAdjustStartTimes.Text = "Adjust start times (clock-ins)";
            this.chkAdjustStartTimes.CheckedChanged += new System.EventHandler(this.chkAdjustStartTimes_CheckedChanged);
            // 
            // lblBeginBetween
            // 
            this.lblBeginBetween.Enabled = false;
            this.lblBeginBetween.Location = new System.Drawing.Point(8, 48);
            this.lblBeginBetween.Name = "lblBeginBetween";
            this.lblBeginBetween.Size = new System.Drawing.Size(100, 20);
            this.lblBeginBetween.TabIndex = 1;
            this.lblBeginBetween.Text = "Clock-ins between:";
            this.lblBeginBetween.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Shift name:";
            // 
            // txtShiftName
            // 
            this.txtShiftName.Location = new System.Drawing.Point(78, 12);
            this.txtShiftName.MaxLength = 100;
            this.txtShiftName.Name = "txtShiftName";
            this.txtShiftName.Size = new System.Drawing.Size(224, 20);
            this.txtShiftName.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(388, 295);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(302, 295);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ShiftRoundingForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(475, 330);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.txtShiftName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.hdrEndTime);
            this.Controls.Add(this.hdrStartTime);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShiftRounding";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Untitled - Shift Rounding";
            this.Load += new System.EventHandler(this.ShiftRounding_Load);
            this.hdrEndTime.ResumeLayout(false);
            this.hdrStartTime.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private garsaTra.Controls.Header hdrEndTime;
        private Janus.Windows.CalendarCombo.CalendarCombo jccShiftEnd;
        private Janus.Windows.CalendarCombo.CalendarCombo jccEndEnd;
        private Janus.Windows.CalendarCombo.CalendarCombo jccEndBegin;
        private System.Windows.Forms.CheckBox chkAdjustEndTimes;
        private System.Windows.Forms.Label lblEndBetween;
        private System.Windows.Forms.Label lblEndRoundTo;
        private System.Windows.Forms.Label lblEndAnd;
        private garsaTra.Controls.Header hdrStartTime;
        private Janus.Windows.CalendarCombo.CalendarCombo jccShiftStart;
        private Janus.Windows.CalendarCombo.CalendarCombo jccStartEnd;
        private Janus.Windows.CalendarCombo.CalendarCombo jccStartBegin;
        private System.Windows.Forms.Label lblBeginRoundTo;
        private System.Windows.Forms.Label lblBeginAnd;
        private System.Windows.Forms.Label lblBeginBetween;
        private System.Windows.Forms.CheckBox chkAdjustStartTimes;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtShiftName;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
    }
}
