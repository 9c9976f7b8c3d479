/*
 * A WinForms user control that edits an auto lunch rule: the hours that must be worked, the
 * minutes to deduct, an optional lunch start time and an optional activity for the punch. The
 * constructor copies the rule's values into the controls, and the Load handler binds the activity
 * list to the combo and selects the rule's stored activity. Change handlers set a shared _changed
 * flag, which the constructor, Load and Saving each clear. The public value properties read and
 * write the controls directly and never touch _rule. Error is simply the visibility of the red
 * validation label.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using garsaTra.Logging;
using garsaTra.Common;


namespace garsaTra.Policies.AutoLunchPolicy
{
    /// <summary>
    /// This is the user interface control for AutoMealBreak.
    /// </summary>
    public class AutoLunchConfiguration : UserControl, IPolicyRuleConfigurationControl
    {
        #region Declarations
        /// <summary>
        /// Set by every change handler and reported through Changed; cleared after the constructor
        /// fills the controls, after Load binds the combo, and by Saving.
        /// </summary>
        private bool _changed;
        /// <summary>
        /// The rule given to the constructor or through Rule. It seeds the controls, but edits made
        /// in the controls are not written back to it here.
        /// </summary>
        private AutoLunch _rule;
        /// <summary>
        /// The activity table bound to the combo in Load. This control keeps it and disposes it in
        /// Dispose.
        /// </summary>
        private DataTable _activities;

        private Label lblError;
        private Label label7;
        private Label lblBeginRoundTo;
        private garsaTra.Controls.Header hdrDeductionSettings;
        private Label lblMinHours;
        private garsaTra.Controls.TimeDurationBox tdbMinHours;
        private garsaTra.Controls.TimeDurationBox tdbLunchMinutes;
        private garsaTra.Controls.Header header1;
        private System.Windows.Forms.CheckBox chkPunchAtEOD;
        private garsaTra.Controls.Header header2;
        private System.Windows.Forms.CheckBox chkSpecifyPunchActivity;
        /// <summary>
        /// Enabled only while chkPunchAtEOD is checked; the constructor and
        /// chkPunchAtEOD_CheckedChanged keep the two in step.
        /// </summary>
        private Janus.Windows.CalendarCombo.CalendarCombo jccPunchStartTime;
        private System.Windows.Forms.ComboBox cmbPunchActivityGUID;
        private Label label2;
        private Label label6;
        private Label label3;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion

        #region Startup/Shutdown
        /// <summary>
        /// Builds a new user interface instance
        /// </summary>
        public AutoLunchConfiguration(AutoLunch Lunch)
        {
            Log.Verbose("AutoLunch AutoLunchConfiguration Start");
            InitializeComponent(); //handles UI setup through the designer

            // Set short time format
            this.jccPunchStartTime.CustomFormat = DateTimeMethods.GetShortTimePattern;

            // Kept so that Rule can return it and Load can read its stored activity GUID.
            _rule = Lunch;						//save off an instance of the rule

            //initialize form controls

            tdbLunchMinutes.Value = _rule.LunchMinutes;
            // TimeDurationBox values are minutes, as the designer defaults show (360 is "6h 00m"
            // and 30 is "0h 30m"). The rule's MinimumHours is therefore taken as a count of
            // minutes.
            tdbMinHours.Value = _rule.MinimumHours;
            chkPunchAtEOD.Checked = _rule.PunchAtEOD;
            // Set explicitly because CheckedChanged fires only when Checked differs from the
            // designer default (unchecked), so a false value would not run the handler.
            jccPunchStartTime.Enabled = _rule.PunchAtEOD;
            jccPunchStartTime.Value = _rule.PunchStartTime;
            chkSpecifyPunchActivity.Checked = _rule.SpecifyActivityForPunch;
            cmbPunchActivityGUID.Enabled = _rule.SpecifyActivityForPunch;

            // The policy settings for specifying the punch activity were hidden for the initial 3.2
            // release. They had also been causing 'unexpected error' crashes on some clients
            // during testing. (WORK-4282, 4285)
            // They should be hidden until the issues can be fixed and further tested
            if (!header2.Visible)
            {
                chkSpecifyPunchActivity.Checked = false;
            }
            // Filling the controls above fires their TextChanged handlers, which set _changed.
            // Clearing the flag here means a freshly opened rule reports no changes.
            _changed = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // _activities is created only in Load, so it is still null if Load never ran or
                // ran in design mode.
                if (_activities != null)
                {
                    _activities.Dispose();
                }
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblError = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.hdrDeductionSettings = new garsaTra.Controls.Header();
            this.lblMinHours = new System.Windows.Forms.Label();
            this.tdbMinHours = new garsaTra.Controls.TimeDurationBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblBeginRoundTo = new System.Windows.Forms.Label();
            this.tdbLunchMinutes = new garsaTra.Controls.TimeDurationBox();
            this.header1 = new garsaTra.Controls.Header();
            this.jccPunchStartTime = new Janus.Windows.CalendarCombo.CalendarCombo();
            this.chkPunchAtEOD = new System.Windows.Forms.CheckBox();
            this.header2 = new garsaTra.Controls.Header();
            this.label2 = new System.Windows.Forms.Label();
            this.chkSpecifyPunchActivity = new System.Windows.Forms.CheckBox();
            this.cmbPunchActivityGUID = new System.Windows.Forms.ComboBox();
            this.hdrDeductionSettings.SuspendLayout();
            this.header1.SuspendLayout();
            this.header2.SuspendLayout();
            this.SuspendLayout();
            //
            // lblError
            //
            this.lblError.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblError.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblError.Location = new System.Drawing.Point(8, 318);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(404, 32);
            this.lblError.TabIndex = 0;
            this.lblError.Text = "\"Minimum hours\" must be between 0 and 24.\r\n\"Minutes to deduct\" must be between " +
                "0 and 1440.";
            this.lblError.Visible = false;
            //
            // label7
            //
            this.label7.Location = new System.Drawing.Point(0, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(100, 23);
            this.label7.TabIndex = 0;
            //
            // label6
            //
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 280);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(337, 26);
            this.label6.TabIndex = 23;
            this.label6.Text = "You can enter time in decimal, or hours/minutes.\r\nFor example, \"2.5\" and \"2h 30m" +
                "\" both represent two-and-a-half hours.";
            //
            // hdrDeductionSettings
            //
            this.hdrDeductionSettings.BarColor = System.Drawing.SystemColors.ControlText;
            this.hdrDeductionSettings.Controls.Add(this.lblMinHours);
            this.hdrDeductionSettings.Controls.Add(this.tdbMinHours);
            this.hdrDeductionSettings.Controls.Add(this.label3);
            this.hdrDeductionSettings.Controls.Add(this.lblBeginRoundTo);
            this.hdrDeductionSettings.Controls.Add(this.tdbLunchMinutes);
            this.hdrDeductionSettings.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.hdrDeductionSettings.Heading = "Deduction information";
            this.hdrDeductionSettings.HeadingForeColor = System.Drawing.SystemColors.ControlText;
            this.hdrDeductionSettings.Location = new System.Drawing.Point(3, 3);
            this.hdrDeductionSettings.Name = "hdrDeductionSettings";
            this.hdrDeductionSettings.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
            this.hdrDeductionSettings.Size = new System.Drawing.Size(409, 81);
            this.hdrDeductionSettings.TabIndex = 0;
            //
            // lblMinHours
            //
            this.lblMinHours.AutoSize = true;
            this.lblMinHours.Location = new System.Drawing.Point(5, 27);
            this.lblMinHours.Name = "lblMinHours";
            this.lblMinHours.Size = new System.Drawing.Size(48, 13);
            this.lblMinHours.TabIndex = 2;
            this.lblMinHours.Text = "At least:";
            this.lblMinHours.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // tdbMinHours
            //
            this.tdbMinHours.Location = new System.Drawing.Point(53, 24);
            this.tdbMinHours.Name = "tdbMinHours";
            this.tdbMinHours.Size = new System.Drawing.Size(64, 22);
            this.tdbMinHours.TabIndex = 0;
            this.tdbMinHours.Text = "6h 00m";
            this.tdbMinHours.Value = 360;
            this.tdbMinHours.TextChanged += new System.EventHandler(this.tdbMinHours_TextChanged);
            //
            // label3
            //
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(120, 27);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(283, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "hours must be worked before creating an Auto Lunch";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lblBeginRoundTo
            //
            this.lblBeginRoundTo.AutoSize = true;
            this.lblBeginRoundTo.Location = new System.Drawing.Point(6, 57);
            this.lblBeginRoundTo.Name = "lblBeginRoundTo";
            this.lblBeginRoundTo.Size = new System.Drawing.Size(155, 13);
            this.lblBeginRoundTo.TabIndex = 0;
            this.lblBeginRoundTo.Text = "Minutes to deduct for lunch:";
            this.lblBeginRoundTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // tdbLunchMinutes
            //
            this.tdbLunchMinutes.Location = new System.Drawing.Point(167, 54);
            this.tdbLunchMinutes.Name = "tdbLunchMinutes";
            this.tdbLunchMinutes.Size = new System.Drawing.Size(64, 22);
            this.tdbLunchMinutes.TabIndex = 1;
            this.tdbLunchMinutes.Text = "0h 30m";
            this.tdbLunchMinutes.Value = 30;
            this.tdbLunchMinutes.TextChanged += new System.EventHandler(this.tdbLunchMinutes_TextChanged);
            //
            // header1
            //
            this.header1.BarColor = System.Drawing.SystemColors.ControlText;
            this.header1.Controls.Add(this.jccPunchStartTime);
            this.header1.Controls.Add(this.chkPunchAtEOD);
            this.header1.Heading = "Lunch start time";
            this.header1.HeadingForeColor = System.Drawing.SystemColors.ControlText;
            this.header1.Location = new System.Drawing.Point(3, 90);
            this.header1.Name = "header1";
            this.header1.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
            this.header1.Size = new System.Drawing.Size(409, 63);
            this.header1.TabIndex = 4;
            //
            // jccPunchStartTime
            //
            this.jccPunchStartTime.CustomFormat = "h:mm tt";
            this.jccPunchStartTime.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Time;
            this.jccPunchStartTime.DropDownCalendar.FirstMonth = new System.DateTime(2006, 6, 1, 0, 0, 0, 0);
            this.jccPunchStartTime.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.VS2005;
            this.jccPunchStartTime.EditStyle = Janus.Windows.CalendarCombo.EditStyle.Buttons;
            this.jccPunchStartTime.Location = new System.Drawing.Point(152, 26);
            this.jccPunchStartTime.Name = "jccPunchStartTime";
            this.jccPunchStartTime.ShowDropDown = false;
            this.jccPunchStartTime.Size = new System.Drawing.Size(64, 20);
            this.jccPunchStartTime.TabIndex = 1;
            //
            // chkPunchAtEOD
            //
            this.chkPunchAtEOD.BackColor = System.Drawing.Color.Transparent;
            this.chkPunchAtEOD.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkPunchAtEOD.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkPunchAtEOD.Location = new System.Drawing.Point(9, 30);
            this.chkPunchAtEOD.Name = "chkPunchAtEOD";
            this.chkPunchAtEOD.Size = new System.Drawing.Size(143, 17);
            this.chkPunchAtEOD.TabIndex = 0;
            this.chkPunchAtEOD.Text = "Specify lunch start time:";
            this.chkPunchAtEOD.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkPunchAtEOD.UseVisualStyleBackColor = false;
            this.chkPunchAtEOD.CheckedChanged += new System.EventHandler(this.chkPunchAtEOD_CheckedChanged);
            this.chkPunchAtEOD.TextChanged += new System.EventHandler(this.chkPunchAtEOD_TextChanged);
            //
            // header2
            //
            this.header2.BarColor = System.Drawing.SystemColors.ControlText;
            this.header2.Controls.Add(this.label2);
            this.header2.Controls.Add(this.chkSpecifyPunchActivity);
            this.header2.Controls.Add(this.cmbPunchActivityGUID);
            this.header2.Heading = "Lunch punch cost code";
            this.header2.HeadingForeColor = System.Drawing.SystemColors.ControlText;
            this.header2.Location = new System.Drawing.Point(3, 159);
            this.header2.Name = "header2";
            this.header2.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
            this.header2.Size = new System.Drawing.Size(409, 118);
            this.header2.TabIndex = 5;
            this.header2.Visible = false;
            //
            // label2
            //
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.Location = new System.Drawing.Point(5, 77);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(385, 41);
            this.label2.TabIndex = 2;
            this.label2.Text = "(If this is NOT selected, the Cost Code with the most time that day will be used" +
                ")";
            //
            // chkSpecifyPunchActivity
            //
            this.chkSpecifyPunchActivity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkSpecifyPunchActivity.BackColor = System.Drawing.Color.Transparent;
            this.chkSpecifyPunchActivity.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkSpecifyPunchActivity.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSpecifyPunchActivity.Location = new System.Drawing.Point(9, 24);
            this.chkSpecifyPunchActivity.Name = "chkSpecifyPunchActivity";
            this.chkSpecifyPunchActivity.Size = new System.Drawing.Size(397, 23);
            this.chkSpecifyPunchActivity.TabIndex = 0;
            this.chkSpecifyPunchActivity.Text = "Auto Lunches should be assigned to the following Cost Code:";
            this.chkSpecifyPunchActivity.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkSpecifyPunchActivity.UseVisualStyleBackColor = false;
            this.chkSpecifyPunchActivity.CheckedChanged += new System.EventHandler(this.chkSpecifyPunchActivity_CheckedChanged);
            this.chkSpecifyPunchActivity.TextChanged += new System.EventHandler(this.chkSpecifyPunchActivity_TextChanged);
            //
            // cmbPunchActivityGUID
            //
            this.cmbPunchActivityGUID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPunchActivityGUID.Location = new System.Drawing.Point(34, 48);
            this.cmbPunchActivityGUID.Name = "cmbPunchActivityGUID";
            this.cmbPunchActivityGUID.Size = new System.Drawing.Size(184, 21);
            this.cmbPunchActivityGUID.TabIndex = 1;
            this.cmbPunchActivityGUID.SelectedValueChanged += new System.EventHandler(this.cmbPunchActivityGUID_SelectedValueChanged);
            //
            // AutoLunchConfiguration
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label6);
            this.Controls.Add(this.hdrDeductionSettings);
            this.Controls.Add(this.header1);
            this.Controls.Add(this.header2);
            this.Controls.Add(this.lblError);
            this.MaximumSize = new System.Drawing.Size(450, 350);
            this.MinimumSize = new System.Drawing.Size(450, 350);
            this.Name = "AutoLunchConfiguration";
            this.Size = new System.Drawing.Size(450, 350);
            this.Load += new System.EventHandler(this.AutoLunchConfiguration_Load);
            this.hdrDeductionSettings.ResumeLayout(false);
            this.hdrDeductionSettings.PerformLayout();
            this.header1.ResumeLayout(false);
            this.header1.PerformLayout();
            this.header2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Control event handlers
        private void chkSpecifyPunchActivity_CheckedChanged(object sender, EventArgs e)
        {
            // The combo can be used only while a specific activity is requested.
            cmbPunchActivityGUID.Enabled = ((CheckBox)sender).Checked;
        }


        private void chkPunchAtEOD_CheckedChanged(object sender, EventArgs e)
        {
            jccPunchStartTime.Enabled = ((CheckBox)sender).Checked;
        }
        #endregion
        #region Required IPolicyRuleConfigurationControl members / Accessor/Mutators

        /// <summary>
        /// using the interface, determines if any of the configuration settings changed since the 
        /// initial load
        /// </summary>
        /// 
        public bool Changed
        {
            get
            {
                return _changed;
            }
        }

        public IPolicyRule Rule
        {
            get
            {
                Log.Information("Auto Lunch RuleConfiguration Get Rule");

                return _rule;
            }
            set
            {
                Log.Information("Auto Lunch RuleConfiguration Set Rule");
                // Any rule that is not an AutoLunch fails this cast with an InvalidCastException.
                // The controls are not refreshed from the new rule.
                _rule = (AutoLunch)value;
            }
        }

        /// <summary>
        /// if core finds this true when this config control is in focus, a message pops up 
        /// notifying the user not to save & close unless lblError is false;
        /// </summary>
        public bool Error
        {
            get
            {
                Log.Information("Auto Lunch RuleConfiguration Get Error: " + lblError.Visible.ToString());
                // The error state is nothing more than the label's visibility, so showing the
                // label is what marks the control as in error.
                return this.lblError.Visible;
            }
            set
            {
                Log.Information("Auto Lunch RuleConfiguration  Set Error: " + value.ToString());
                this.lblError.Visible = value;
            }
        }

        /// <summary>
        /// this method is called just prior to saving and closing the form; it resets the
        /// changed flag.
        /// </summary>
        public void Saving()
        {
            // Clears the flag so that Changed starts clean after the host saves.
            _changed = false;
        }

        /// <summary>
        /// gets the current MinimumHours from the named text control;
        /// sets the passed int as the minimum hours.
        /// </summary>
        public int MinimumHours
        {
            get
            {
                Log.Information("Auto Lunch Auto LunchConfiguration Get MinimumHours: " + tdbMinHours.Value);
                // Read straight from the box, so this returns unsaved edits rather than the value
                // stored in _rule.
                return tdbMinHours.Value;
            }
            set
            {
                Log.Information("Auto Lunch Auto LunchConfiguration Set MinimumHours: " + value.ToString());
                tdbMinHours.Value = value;
            }
        }

        /// <summary>
        /// gets the current LunchMinutes from the named text control;
        /// sets the passed int as the minutes to deduct for lunch.
        /// </summary>
        public int LunchMinutes
        {
            get
            {
                Log.Information("Auto Lunch Auto LunchConfiguration Get StartBegin: " + tdbLunchMinutes.Value);
                // In minutes, like MinimumHours; for example, the designer default of 30 displays
                // as "0h 30m".
                return tdbLunchMinutes.Value;
            }
            set
            {
                Log.Information("Auto Lunch Auto LunchConfiguration Set StartBegin: " + value.ToString());
                tdbLunchMinutes.Value = value;
            }
        }

        /// <summary>
        /// gets whether a lunch start time is specified;
        /// sets the check box that specifies the lunch start time.
        /// </summary>
        public bool PunchAtEOD
        {
            get
            {
                Log.Information("Auto Lunch Auto LunchConfiguration Get StartBegin: " + chkPunchAtEOD.Checked);
                // True means a fixed lunch start time is used, taken from PunchStartTime.
                return chkPunchAtEOD.Checked;
            }
            set
            {
                Log.Information("Auto Lunch Auto LunchConfiguration Set StartBegin: " + value.ToString());
                chkPunchAtEOD.Checked = value;
            }
        }
        /// <summary>
        /// gets the specified lunch start time of the day;
        /// sets the passed time as the lunch start time.
        /// </summary>
        public DateTime PunchStartTime
        {
            get
            {
                Log.Information("Auto Lunch Auto LunchConfiguration Get StartBegin: " + jccPunchStartTime.Value);
                // Only the time of day is edited here, because the picker uses DateFormat.Time and
                // the short time pattern set in the constructor.
                return jccPunchStartTime.Value;
            }
            set
            {
                Log.Information("Auto Lunch Auto LunchConfiguration Set StartBegin: " + value.ToString());
                jccPunchStartTime.Value = value;
            }
        }

        public bool SpecifyActivityForPunch
        {
            get
            {
                Log.Information("Auto Lunch Auto LunchConfiguration Get StartBegin: " + chkSpecifyPunchActivity.Checked);
                return chkSpecifyPunchActivity.Checked;
            }
            set
            {
                Log.Information("Auto Lunch Auto LunchConfiguration Set StartBegin: " + value.ToString());
                chkSpecifyPunchActivity.Checked = value;
            }
        }

        public string PunchActivityGUID
        {
            get
            {
                Log.Information("Auto Lunch Auto LunchConfiguration Get StartBegin: " + cmbPunchActivityGUID.SelectedValue);
                // SelectedValue is null when nothing is selected, for example with an empty
                // activity list, and an empty string is returned then.
                return Convert.ToString(cmbPunchActivityGUID.SelectedValue);
            }
            set
            {
                Log.Information("Auto Lunch Auto LunchConfiguration Set StartBegin: " + value.ToString());
                cmbPunchActivityGUID.SelectedValue = value;
            }
        }

        /// <summary>
        /// Implemented explicitly and simply forwards to Control.Enabled; it is reached only
        /// through the interface.
        /// </summary>
        bool IPolicyRuleConfigurationControl.Enabled
        {
            get
            {
                return this.Enabled;
            }
            set
            {
                this.Enabled = value;
            }
        }
        #endregion

        private void AutoLunchConfiguration_Load(object sender, EventArgs e)
        {
            // When the designer hosts the control, the data layer is not queried and the combo
            // stays unbound.
            if (!this.DesignMode)
            {
                Policies.DataLayer.Activities activities = new garsaTra.Policies.DataLayer.Activities();
                _activities = activities.Items;
                // Only the Items table is kept, in _activities, so its lifetime belongs to this
                // control.
                activities = null;

                // DisplayMember and ValueMember are set before DataSource so the binding uses them
                // from the start. Each item shows its Description, and SelectedValue returns its
                // ActivityGUID.
                cmbPunchActivityGUID.DisplayMember = "Description";
                cmbPunchActivityGUID.ValueMember = "ActivityGUID";
                cmbPunchActivityGUID.DataSource = _activities;

                // If the stored GUID is empty, the combo keeps the first row that binding selects
                // by default.
                if (_rule.PunchActivityGUID.Length > 0)
                {
                    cmbPunchActivityGUID.SelectedValue = _rule.PunchActivityGUID;
                }

                // Binding and selecting raise SelectedValueChanged, which sets _changed. This
                // reset keeps loading alone from counting as an edit.
                _changed = false;

            }
        }

        private void tdbMinHours_TextChanged(object sender, EventArgs e)
        {
            // Any text edit marks the control as changed, even one that restores the original
            // value.
            _changed = true;
        }

        private void tdbLunchMinutes_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void chkPunchAtEOD_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void chkSpecifyPunchActivity_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void cmbPunchActivityGUID_SelectedValueChanged(object sender, EventArgs e)
        {
            // This also fires while Load binds the combo, which is why Load clears the flag
            // afterward.
            _changed = true;
        }
    }
}
