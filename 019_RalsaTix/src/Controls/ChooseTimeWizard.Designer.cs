namespace RalsaTix.Controls
{
    partial class ChooseTimeWizard
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelDate;
        private Resco.Controls.OutlookControls.OutlookMonthCalendar monthCalendar;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Panel panelTime;
        private System.Windows.Forms.Panel panelAmPm;
        private System.Windows.Forms.Label labelColon;
        private System.Windows.Forms.Label labelAmPm;
        private Resco.Controls.NumericUpDown.SpinButton spinAmPmDown;
        private Resco.Controls.NumericUpDown.SpinButton spinAmPmUp;
        private System.Windows.Forms.Label labelMinute;
        private Resco.Controls.NumericUpDown.SpinButton spinMinuteDown;
        private Resco.Controls.NumericUpDown.SpinButton spinMinuteUp;
        private System.Windows.Forms.Label labelHour;
        private Resco.Controls.NumericUpDown.SpinButton spinHourDown;
        private Resco.Controls.NumericUpDown.SpinButton spinHourUp;
        private System.Windows.Forms.Panel panelVerify;
        private System.Windows.Forms.Label labelVerifyTimeZone;
        private System.Windows.Forms.Label labelVerifyDateTime;
        private System.Windows.Forms.Label labelVerifyMsg;
        private System.Windows.Forms.Panel panelTimeZone;
        private System.Windows.Forms.Label labelTZ;
        private Resco.Controls.NumericUpDown.SpinButton buttonTZDown;
        private Resco.Controls.NumericUpDown.SpinButton buttonTZUp;
        private garsaTra.CF.Controls.EPictureBox pictureVerify;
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
            this.panelDate = new System.Windows.Forms.Panel();
            this.monthCalendar = new Resco.Controls.OutlookControls.OutlookMonthCalendar();
            this.labelTitle = new System.Windows.Forms.Label();
            this.panelTime = new System.Windows.Forms.Panel();
            this.labelMinute = new System.Windows.Forms.Label();
            this.spinMinuteDown = new Resco.Controls.NumericUpDown.SpinButton();
            this.spinMinuteUp = new Resco.Controls.NumericUpDown.SpinButton();
            this.labelHour = new System.Windows.Forms.Label();
            this.spinHourDown = new Resco.Controls.NumericUpDown.SpinButton();
            this.spinHourUp = new Resco.Controls.NumericUpDown.SpinButton();
            this.labelColon = new System.Windows.Forms.Label();
            this.panelAmPm = new System.Windows.Forms.Panel();
            this.labelAmPm = new System.Windows.Forms.Label();
            this.spinAmPmDown = new Resco.Controls.NumericUpDown.SpinButton();
            this.spinAmPmUp = new Resco.Controls.NumericUpDown.SpinButton();
            this.panelVerify = new System.Windows.Forms.Panel();
            this.pictureVerify = new garsaTra.CF.Controls.EPictureBox();
            this.labelVerifyTimeZone = new System.Windows.Forms.Label();
            this.labelVerifyDateTime = new System.Windows.Forms.Label();
            this.labelVerifyMsg = new System.Windows.Forms.Label();
            this.panelTimeZone = new System.Windows.Forms.Panel();
            this.labelTZ = new System.Windows.Forms.Label();
            this.buttonTZDown = new Resco.Controls.NumericUpDown.SpinButton();
            this.buttonTZUp = new Resco.Controls.NumericUpDown.SpinButton();
            this.panelDate.SuspendLayout();
            this.panelTime.SuspendLayout();
            this.panelAmPm.SuspendLayout();
            this.panelVerify.SuspendLayout();
            this.panelTimeZone.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelDate
            // 
            this.panelDate.Controls.Add(this.monthCalendar);
            this.panelDate.Location = new System.Drawing.Point(0, 18);
            this.panelDate.Name = "panelDate";
            this.panelDate.Size = new System.Drawing.Size(240, 147);
            // 
            // monthCalendar
            // 
            this.monthCalendar.GradientBackColor = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, Resco.Controls.OutlookControls.FillDirection.Horizontal);
            this.monthCalendar.Location = new System.Drawing.Point(0, 0);
            this.monthCalendar.MaxDate = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.monthCalendar.MinDate = new System.DateTime(((long)(0)));
            this.monthCalendar.Name = "monthCalendar";
            this.monthCalendar.ShowToday = false;
            this.monthCalendar.ShowTodayBorder = false;
            this.monthCalendar.Size = new System.Drawing.Size(240, 147);
            this.monthCalendar.TabIndex = 0;
            this.monthCalendar.TitleBackColor = System.Drawing.Color.WhiteSmoke;
            this.monthCalendar.TitleForeColor = System.Drawing.Color.Black;
            this.monthCalendar.TitleHeight = 26;
            this.monthCalendar.TitleVistaStyle = true;
            this.monthCalendar.WeekLettersForeColor = System.Drawing.Color.Black;
            this.monthCalendar.ValueChanged += new System.EventHandler(this.OnMonthValueChanged);
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = System.Drawing.Color.White;
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelTitle.Location = new System.Drawing.Point(0, 0);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(240, 18);
            this.labelTitle.Text = "Instructions";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panelTime
            // 
            this.panelTime.Controls.Add(this.labelMinute);
            this.panelTime.Controls.Add(this.spinMinuteDown);
            this.panelTime.Controls.Add(this.spinMinuteUp);
            this.panelTime.Controls.Add(this.labelHour);
            this.panelTime.Controls.Add(this.spinHourDown);
            this.panelTime.Controls.Add(this.spinHourUp);
            this.panelTime.Controls.Add(this.labelColon);
            this.panelTime.Location = new System.Drawing.Point(0, 18);
            this.panelTime.Name = "panelTime";
            this.panelTime.Size = new System.Drawing.Size(240, 147);
            // 
            // labelMinute
            // 
            this.labelMinute.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.labelMinute.Location = new System.Drawing.Point(132, 55);
            this.labelMinute.Name = "labelMinute";
            this.labelMinute.Size = new System.Drawing.Size(53, 38);
            this.labelMinute.Text = "01";
            this.labelMinute.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // spinMinuteDown
            // 
            this.spinMinuteDown.AdornmentSize = ((byte)(10));
            this.spinMinuteDown.AdornmentType = Resco.Controls.NumericUpDown.AdornmentType.ArrowDown;
            this.spinMinuteDown.Location = new System.Drawing.Point(132, 98);
            this.spinMinuteDown.Name = "spinMinuteDown";
            this.spinMinuteDown.Size = new System.Drawing.Size(53, 35);
            this.spinMinuteDown.TabIndex = 7;
            this.spinMinuteDown.Text = "spinButton2";
            this.spinMinuteDown.VisualStyle = Resco.Controls.NumericUpDown.VisualStyle.System;
            this.spinMinuteDown.SpinChanged += new Resco.Controls.NumericUpDown.SpinChangedEventHandler(this.OnMinuteDownSpinChanged);
            // 
            // spinMinuteUp
            // 
            this.spinMinuteUp.AdornmentSize = ((byte)(10));
            this.spinMinuteUp.AdornmentType = Resco.Controls.NumericUpDown.AdornmentType.ArrowUp;
            this.spinMinuteUp.Location = new System.Drawing.Point(132, 13);
            this.spinMinuteUp.Name = "spinMinuteUp";
            this.spinMinuteUp.Size = new System.Drawing.Size(53, 35);
            this.spinMinuteUp.TabIndex = 6;
            this.spinMinuteUp.Text = "spinButton1";
            this.spinMinuteUp.VisualStyle = Resco.Controls.NumericUpDown.VisualStyle.System;
            this.spinMinuteUp.SpinChanged += new Resco.Controls.NumericUpDown.SpinChangedEventHandler(this.OnMinuteUpSpinChanged);
            // 
            // labelHour
            // 
            this.labelHour.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.labelHour.Location = new System.Drawing.Point(47, 55);
            this.labelHour.Name = "labelHour";
            this.labelHour.Size = new System.Drawing.Size(53, 38);
            this.labelHour.Text = "12";
            this.labelHour.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // spinHourDown
            // 
            this.spinHourDown.AdornmentSize = ((byte)(10));
            this.spinHourDown.AdornmentType = Resco.Controls.NumericUpDown.AdornmentType.ArrowDown;
            this.spinHourDown.Location = new System.Drawing.Point(47, 98);
            this.spinHourDown.Name = "spinHourDown";
            this.spinHourDown.Size = new System.Drawing.Size(53, 35);
            this.spinHourDown.TabIndex = 4;
            this.spinHourDown.Text = "spinButton2";
            this.spinHourDown.VisualStyle = Resco.Controls.NumericUpDown.VisualStyle.System;
            this.spinHourDown.SpinChanged += new Resco.Controls.NumericUpDown.SpinChangedEventHandler(this.OnHourDownSpinChanged);
            // 
            // spinHourUp
            // 
            this.spinHourUp.AdornmentSize = ((byte)(10));
            this.spinHourUp.AdornmentType = Resco.Controls.NumericUpDown.AdornmentType.ArrowUp;
            this.spinHourUp.Location = new System.Drawing.Point(47, 13);
            this.spinHourUp.Name = "spinHourUp";
            this.spinHourUp.Size = new System.Drawing.Size(53, 35);
            this.spinHourUp.TabIndex = 2;
            this.spinHourUp.Text = "spinButton1";
            this.spinHourUp.VisualStyle = Resco.Controls.NumericUpDown.VisualStyle.System;
            this.spinHourUp.SpinChanged += new Resco.Controls.NumericUpDown.SpinChangedEventHandler(this.OnHourUpSpinChanged);
            // 
            // labelColon
            // 
            this.labelColon.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.labelColon.Location = new System.Drawing.Point(108, 54);
            this.labelColon.Name = "labelColon";
            this.labelColon.Size = new System.Drawing.Size(23, 39);
            this.labelColon.Text = ":";
            // 
            // panelAmPm
            // 
            this.panelAmPm.Controls.Add(this.labelAmPm);
            this.panelAmPm.Controls.Add(this.spinAmPmDown);
            this.panelAmPm.Controls.Add(this.spinAmPmUp);
            this.panelAmPm.Location = new System.Drawing.Point(0, 18);
            this.panelAmPm.Name = "panelAmPm";
            this.panelAmPm.Size = new System.Drawing.Size(240, 148);
            // 
            // labelAmPm
            // 
            this.labelAmPm.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.labelAmPm.Location = new System.Drawing.Point(89, 55);
            this.labelAmPm.Name = "labelAmPm";
            this.labelAmPm.Size = new System.Drawing.Size(53, 38);
            this.labelAmPm.Text = "AM";
            this.labelAmPm.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // spinAmPmDown
            // 
            this.spinAmPmDown.AdornmentSize = ((byte)(10));
            this.spinAmPmDown.AdornmentType = Resco.Controls.NumericUpDown.AdornmentType.ArrowDown;
            this.spinAmPmDown.Location = new System.Drawing.Point(89, 98);
            this.spinAmPmDown.Name = "spinAmPmDown";
            this.spinAmPmDown.Size = new System.Drawing.Size(53, 35);
            this.spinAmPmDown.TabIndex = 1;
            this.spinAmPmDown.Text = "spinButton2";
            this.spinAmPmDown.VisualStyle = Resco.Controls.NumericUpDown.VisualStyle.System;
            this.spinAmPmDown.SpinChanged += new Resco.Controls.NumericUpDown.SpinChangedEventHandler(this.OnAmPmSpinChanged);
            // 
            // spinAmPmUp
            // 
            this.spinAmPmUp.AdornmentSize = ((byte)(10));
            this.spinAmPmUp.AdornmentType = Resco.Controls.NumericUpDown.AdornmentType.ArrowUp;
            this.spinAmPmUp.Location = new System.Drawing.Point(89, 13);
            this.spinAmPmUp.Name = "spinAmPmUp";
            this.spinAmPmUp.Size = new System.Drawing.Size(53, 35);
            this.spinAmPmUp.TabIndex = 0;
            this.spinAmPmUp.Text = "spinButton1";
            this.spinAmPmUp.VisualStyle = Resco.Controls.NumericUpDown.VisualStyle.System;
            this.spinAmPmUp.SpinChanged += new Resco.Controls.NumericUpDown.SpinChangedEventHandler(this.OnAmPmSpinChanged);
            // 
            // panelVerify
            // 
            this.panelVerify.Controls.Add(this.pictureVerify);
            this.panelVerify.Controls.Add(this.labelVerifyTimeZone);
            this.panelVerify.Controls.Add(this.labelVerifyDateTime);
            this.panelVerify.Controls.Add(this.labelVerifyMsg);
            this.panelVerify.Location = new System.Drawing.Point(0, 18);
            this.panelVerify.Name = "panelVerify";
            this.panelVerify.Size = new System.Drawing.Size(240, 147);
            // 
            // pictureVerify
            // 
            this.pictureVerify.BackColor = System.Drawing.SystemColors.Window;
            this.pictureVerify.Location = new System.Drawing.Point(96, 11);
            this.pictureVerify.Name = "pictureVerify";
            this.pictureVerify.Size = new System.Drawing.Size(48, 48);
            this.pictureVerify.TabIndex = 3;
            // 
            // labelVerifyTimeZone
            // 
            this.labelVerifyTimeZone.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.labelVerifyTimeZone.Location = new System.Drawing.Point(0, 112);
            this.labelVerifyTimeZone.Name = "labelVerifyTimeZone";
            this.labelVerifyTimeZone.Size = new System.Drawing.Size(240, 19);
            this.labelVerifyTimeZone.Text = "Is this the correct time?";
            this.labelVerifyTimeZone.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelVerifyDateTime
            // 
            this.labelVerifyDateTime.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.labelVerifyDateTime.Location = new System.Drawing.Point(0, 92);
            this.labelVerifyDateTime.Name = "labelVerifyDateTime";
            this.labelVerifyDateTime.Size = new System.Drawing.Size(240, 19);
            this.labelVerifyDateTime.Text = "4:30 on 4/21/2010";
            this.labelVerifyDateTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelVerifyMsg
            // 
            this.labelVerifyMsg.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.labelVerifyMsg.Location = new System.Drawing.Point(0, 66);
            this.labelVerifyMsg.Name = "labelVerifyMsg";
            this.labelVerifyMsg.Size = new System.Drawing.Size(240, 20);
            this.labelVerifyMsg.Text = "Is this the correct time?";
            this.labelVerifyMsg.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panelTimeZone
            // 
            this.panelTimeZone.Controls.Add(this.labelTZ);
            this.panelTimeZone.Controls.Add(this.buttonTZDown);
            this.panelTimeZone.Controls.Add(this.buttonTZUp);
            this.panelTimeZone.Location = new System.Drawing.Point(0, 18);
            this.panelTimeZone.Name = "panelTimeZone";
            this.panelTimeZone.Size = new System.Drawing.Size(240, 147);
            // 
            // labelTZ
            // 
            this.labelTZ.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelTZ.Location = new System.Drawing.Point(2, 59);
            this.labelTZ.Name = "labelTZ";
            this.labelTZ.Size = new System.Drawing.Size(234, 44);
            this.labelTZ.Text = "12";
            this.labelTZ.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonTZDown
            // 
            this.buttonTZDown.AdornmentSize = ((byte)(10));
            this.buttonTZDown.AdornmentType = Resco.Controls.NumericUpDown.AdornmentType.ArrowDown;
            this.buttonTZDown.Location = new System.Drawing.Point(47, 107);
            this.buttonTZDown.Name = "buttonTZDown";
            this.buttonTZDown.Size = new System.Drawing.Size(138, 35);
            this.buttonTZDown.TabIndex = 4;
            this.buttonTZDown.Text = "spinButton2";
            this.buttonTZDown.VisualStyle = Resco.Controls.NumericUpDown.VisualStyle.System;
            this.buttonTZDown.SpinChanged += new Resco.Controls.NumericUpDown.SpinChangedEventHandler(this.OnTimeZoneDownSpinChanged);
            // 
            // buttonTZUp
            // 
            this.buttonTZUp.AdornmentSize = ((byte)(10));
            this.buttonTZUp.AdornmentType = Resco.Controls.NumericUpDown.AdornmentType.ArrowUp;
            this.buttonTZUp.Location = new System.Drawing.Point(47, 5);
            this.buttonTZUp.Name = "buttonTZUp";
            this.buttonTZUp.Size = new System.Drawing.Size(138, 35);
            this.buttonTZUp.TabIndex = 2;
            this.buttonTZUp.Text = "spinButton1";
            this.buttonTZUp.VisualStyle = Resco.Controls.NumericUpDown.VisualStyle.System;
            this.buttonTZUp.SpinChanged += new Resco.Controls.NumericUpDown.SpinChangedEventHandler(this.OnTimeZoneUpSpinChanged);
            // 
            // ChooseTimeWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panelTimeZone);
            this.Controls.Add(this.panelVerify);
            this.Controls.Add(this.panelTime);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.panelDate);
            this.Controls.Add(this.panelAmPm);
            this.Name = "ChooseTimeWizard";
            this.Size = new System.Drawing.Size(240, 165);
            this.panelDate.ResumeLayout(false);
            this.panelTime.ResumeLayout(false);
            this.panelAmPm.ResumeLayout(false);
            this.panelVerify.ResumeLayout(false);
            this.panelTimeZone.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
