/*
 * Edits a SpecialDayOfWeek rule through seven per-day child controls, each carrying an overtime
 * value, a doubletime value and an exclude flag. The host must assign Rule before the control
 * loads, because the Load handler copies the rule's stored values into the children and only then
 * subscribes to their Changed events. Each later change revalidates every day, shows or hides
 * lblError, and sets Changed. Saving writes all seven days back to the rule and clears Changed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;


namespace garsaTra.Policies.SpecialDayOfWeekPolicy
{
    public class SpecialDayOfWeekConfig : UserControl, IPolicyRuleConfigurationControl
    {
        #region class variables

        /// <summary>
        /// Assigned only through Rule; both Load and Saving dereference it.
        /// </summary>
        private SpecialDayOfWeek _specialDay;
        /// <summary>
        /// True after any child change since the last Saving; a new control starts false.
        /// </summary>
        private bool _changed;

        #endregion

        #region constructor
        public SpecialDayOfWeekConfig()
        {
            InitializeComponent();
        }
        #endregion

        #region properties
        public IPolicyRule Rule
        {
            get
            {
                Logging.Log.Information("SpecialDayOfWeek SpeicalDayOfWeekConfiguration Get Rule");
                return _specialDay;
            }
            set
            {
                Logging.Log.Information("SpecialDayOfWeek SpeicalDayOfWeekConfiguration Set Rule");
                // The cast throws InvalidCastException for any other IPolicyRule; a null value is
                // stored as null.
                _specialDay = (SpecialDayOfWeek)value;
            }
        }
        /// <summary>
        /// Mirrors the error label's visibility, which ValidEntries keeps in step with the
        /// children's validity.
        /// </summary>
        public bool Error
        {
            get
            {
                Logging.Log.Information("SpecialDayOfWeek SpeicalDayOfWeekConfiguration Get Error: " + lblError.Visible.ToString());
                return this.lblError.Visible;
            }
            set
            {
                Logging.Log.Information("SpecialDayOfWeek SpeicalDayOfWeekConfiguration Set Error: " + value.ToString());
                this.lblError.Visible = value;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Copies the children's text and flags into the rule's keyed values. The rule's parsed
        /// threshold dictionary and excluded-day list come from its own Generate methods, not from
        /// this call.
        /// </summary>
        public void Saving()
        {
            _specialDay.SundayOT = sdvSunday.OverTimeValue;
            _specialDay.SundayOT2 = sdvSunday.OverTime2Value;
            _specialDay.MondayOT = sdvMonday.OverTimeValue;
            _specialDay.MondayOT2 = sdvMonday.OverTime2Value;
            _specialDay.TuesdayOT = sdvTuesday.OverTimeValue;
            _specialDay.TuesdayOT2 = sdvTuesday.OverTime2Value;
            _specialDay.WednesdayOT = sdvWednesday.OverTimeValue;
            _specialDay.WednesdayOT2 = sdvWednesday.OverTime2Value;
            _specialDay.ThursdayOT = sdvThursday.OverTimeValue;
            _specialDay.ThursdayOT2 = sdvThursday.OverTime2Value;
            _specialDay.FridayOT = sdvFriday.OverTimeValue;
            _specialDay.FridayOT2 = sdvFriday.OverTime2Value;
            _specialDay.SaturdayOT = sdvSaturday.OverTimeValue;
            _specialDay.SaturdayOT2 = sdvSaturday.OverTime2Value;

            _specialDay.SundayExclude = sdvSunday.Excluded;
            _specialDay.MondayExclude = sdvMonday.Excluded;
            _specialDay.TuesdayExclude = sdvTuesday.Excluded;
            _specialDay.WednesdayExclude = sdvWednesday.Excluded;
            _specialDay.ThursdayExclude = sdvThursday.Excluded;
            _specialDay.FridayExclude = sdvFriday.Excluded;
            _specialDay.SaturdayExclude = sdvSaturday.Excluded;




            // Cleared only after every value is written, so Changed stays true if a setter throws
            // part-way through.
            this._changed = false;
        }

        public bool Changed
        {
            get { return this._changed; }
        }
        #endregion



        #region Events

        /// <summary>
        /// Handlers are attached after the values are set, so any Changed events raised while
        /// loading reach no handler here and the control does not start out marked as changed.
        /// </summary>
        private void SpecialDayOfWeekConfig_Load(object sender, EventArgs e)
        {


            this.sdvSunday.OverTimeValue = _specialDay.SundayOT;
            this.sdvSunday.OverTime2Value = _specialDay.SundayOT2;
            this.sdvMonday.OverTimeValue = _specialDay.MondayOT;
            this.sdvMonday.OverTime2Value = _specialDay.MondayOT2;
            this.sdvTuesday.OverTimeValue = _specialDay.TuesdayOT;
            this.sdvTuesday.OverTime2Value = _specialDay.TuesdayOT2;
            this.sdvWednesday.OverTimeValue = _specialDay.WednesdayOT;
            this.sdvWednesday.OverTime2Value = _specialDay.WednesdayOT2;
            this.sdvThursday.OverTimeValue = _specialDay.ThursdayOT;
            this.sdvThursday.OverTime2Value = _specialDay.ThursdayOT2;
            this.sdvFriday.OverTimeValue = _specialDay.FridayOT;
            this.sdvFriday.OverTime2Value = _specialDay.FridayOT2;
            this.sdvSaturday.OverTimeValue = _specialDay.SaturdayOT;
            this.sdvSaturday.OverTime2Value = _specialDay.SaturdayOT2;

            this.sdvSunday.Excluded = _specialDay.SundayExclude;
            this.sdvMonday.Excluded = _specialDay.MondayExclude;
            this.sdvTuesday.Excluded = _specialDay.TuesdayExclude;
            this.sdvWednesday.Excluded = _specialDay.WednesdayExclude;
            this.sdvThursday.Excluded = _specialDay.ThursdayExclude;
            this.sdvFriday.Excluded = _specialDay.FridayExclude;
            this.sdvSaturday.Excluded = _specialDay.SaturdayExclude;

            this.sdvSunday.Changed += new EventHandler<System.EventArgs>(ValueChanged);
            this.sdvMonday.Changed += new EventHandler<System.EventArgs>(ValueChanged);
            this.sdvTuesday.Changed += new EventHandler<System.EventArgs>(ValueChanged);
            this.sdvWednesday.Changed += new EventHandler<System.EventArgs>(ValueChanged);
            this.sdvThursday.Changed += new EventHandler<System.EventArgs>(ValueChanged);
            this.sdvFriday.Changed += new EventHandler<System.EventArgs>(ValueChanged);
            this.sdvSaturday.Changed += new EventHandler<System.EventArgs>(ValueChanged);
        }
        /// <summary>
        /// Validation runs on every change, so lblError reflects the current entries rather than
        /// the state at the last Saving.
        /// </summary>
        private void ValueChanged(object sender, System.EventArgs e)
        {
            this.ValidEntries();
            this._changed = true;

        }




        #endregion

        /// <summary>
        /// The error shows if any day fails its own check; || stops at the first failing day, so
        /// later days are not queried.
        /// </summary>
        void ValidEntries()
        {
            if (!sdvSunday.ValidEntries() || !sdvMonday.ValidEntries() || !sdvTuesday.ValidEntries() || !sdvWednesday.ValidEntries() || !sdvThursday.ValidEntries() || !sdvFriday.ValidEntries() || !sdvSaturday.ValidEntries())
            {
                this.lblError.Visible = true;
            }
            else
            {
                this.lblError.Visible = false;
            }
        }

        #region Designer

        private System.ComponentModel.IContainer components = null;

        private garsaTra.Policies.Controls.SpecialDayOfWeekOTValues sdvSaturday;
        private garsaTra.Policies.Controls.SpecialDayOfWeekOTValues sdvFriday;
        private garsaTra.Policies.Controls.SpecialDayOfWeekOTValues sdvThursday;
        private garsaTra.Policies.Controls.SpecialDayOfWeekOTValues sdvWednesday;
        private garsaTra.Policies.Controls.SpecialDayOfWeekOTValues sdvTuesday;
        private garsaTra.Policies.Controls.SpecialDayOfWeekOTValues sdvMonday;
        private garsaTra.Policies.Controls.SpecialDayOfWeekOTValues sdvSunday;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then leaves the rest to
        /// UserControl.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a header row, the day rows from Monday at the top through Saturday with Sunday
        /// last, two help labels and the hidden error label in a fixed 450 by 350 area. Each day
        /// row starts with "f0" for both values, text that the rule's parser skips because it does
        /// not begin with 't'.
        /// </summary>
        private void InitializeComponent()
        {
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.lblError = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.sdvSaturday = new garsaTra.Policies.Controls.SpecialDayOfWeekOTValues();
            this.sdvFriday = new garsaTra.Policies.Controls.SpecialDayOfWeekOTValues();
            this.sdvThursday = new garsaTra.Policies.Controls.SpecialDayOfWeekOTValues();
            this.sdvWednesday = new garsaTra.Policies.Controls.SpecialDayOfWeekOTValues();
            this.sdvTuesday = new garsaTra.Policies.Controls.SpecialDayOfWeekOTValues();
            this.sdvSunday = new garsaTra.Policies.Controls.SpecialDayOfWeekOTValues();
            this.sdvMonday = new garsaTra.Policies.Controls.SpecialDayOfWeekOTValues();
            this.label5 = new System.Windows.Forms.Label();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.label3.Location = new System.Drawing.Point(232, 5);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(112, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Doubletime starts at";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.label2.Location = new System.Drawing.Point(105, 5);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(98, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Overtime starts at";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.label1.Location = new System.Drawing.Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(27, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Day";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.label3);
            this.panel2.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(5);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(440, 22);
            this.panel2.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.label4.Location = new System.Drawing.Point(355, 5);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(52, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Exclude*";
            // 
            // lblError
            // 
            this.lblError.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblError.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblError.Location = new System.Drawing.Point(-3, 295);
            this.lblError.Margin = new System.Windows.Forms.Padding(5);
            this.lblError.Name = "lblError";
            this.lblError.Padding = new System.Windows.Forms.Padding(5);
            this.lblError.Size = new System.Drawing.Size(371, 55);
            this.lblError.TabIndex = 6;
            this.lblError.Text = "For each selected day, the \"Overtime starts at\" value must be less than the \"Doub" +
                "letime starts at value.\"  If a day is selected, you can\'t set both values to 0.";
            this.lblError.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 254);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(337, 26);
            this.label6.TabIndex = 24;
            this.label6.Text = "You can enter time in decimal, or hours/minutes.\r\nFor example, \"2.5\" and \"2h 30m" +
                "\" both represent two-and-a-half hours.";
            // 
            // sdvSaturday
            // 
            this.sdvSaturday.BackColor = System.Drawing.Color.LightGray;
            this.sdvSaturday.DayOfWeek = "Saturday";
            this.sdvSaturday.DisplayExcludedCheckBox = true;
            this.sdvSaturday.Excluded = false;
            this.sdvSaturday.Label = "Saturday";
            this.sdvSaturday.Location = new System.Drawing.Point(0, 185);
            this.sdvSaturday.Name = "sdvSaturday";
            this.sdvSaturday.OverTime2Value = "f0";
            this.sdvSaturday.OverTimeValue = "f0";
            this.sdvSaturday.Size = new System.Drawing.Size(440, 30);
            this.sdvSaturday.TabIndex = 0;
            // 
            // sdvFriday
            // 
            this.sdvFriday.BackColor = System.Drawing.Color.Transparent;
            this.sdvFriday.DayOfWeek = "Friday";
            this.sdvFriday.DisplayExcludedCheckBox = true;
            this.sdvFriday.Excluded = false;
            this.sdvFriday.Label = "Friday";
            this.sdvFriday.Location = new System.Drawing.Point(0, 153);
            this.sdvFriday.Name = "sdvFriday";
            this.sdvFriday.OverTime2Value = "f0";
            this.sdvFriday.OverTimeValue = "f0";
            this.sdvFriday.Size = new System.Drawing.Size(440, 30);
            this.sdvFriday.TabIndex = 1;
            // 
            // sdvThursday
            // 
            this.sdvThursday.BackColor = System.Drawing.Color.LightGray;
            this.sdvThursday.DayOfWeek = "Thursday";
            this.sdvThursday.DisplayExcludedCheckBox = true;
            this.sdvThursday.Excluded = false;
            this.sdvThursday.Label = "Thursday";
            this.sdvThursday.Location = new System.Drawing.Point(0, 121);
            this.sdvThursday.Name = "sdvThursday";
            this.sdvThursday.OverTime2Value = "f0";
            this.sdvThursday.OverTimeValue = "f0";
            this.sdvThursday.Size = new System.Drawing.Size(440, 30);
            this.sdvThursday.TabIndex = 5;
            // 
            // sdvWednesday
            // 
            this.sdvWednesday.BackColor = System.Drawing.Color.Transparent;
            this.sdvWednesday.DayOfWeek = "Wednesday";
            this.sdvWednesday.DisplayExcludedCheckBox = true;
            this.sdvWednesday.Excluded = false;
            this.sdvWednesday.Label = "Wednesday";
            this.sdvWednesday.Location = new System.Drawing.Point(0, 89);
            this.sdvWednesday.Name = "sdvWednesday";
            this.sdvWednesday.OverTime2Value = "f0";
            this.sdvWednesday.OverTimeValue = "f0";
            this.sdvWednesday.Size = new System.Drawing.Size(440, 30);
            this.sdvWednesday.TabIndex = 4;
            // 
            // sdvTuesday
            // 
            this.sdvTuesday.BackColor = System.Drawing.Color.LightGray;
            this.sdvTuesday.DayOfWeek = "Tuesday";
            this.sdvTuesday.DisplayExcludedCheckBox = true;
            this.sdvTuesday.Excluded = false;
            this.sdvTuesday.Label = "Tuesday";
            this.sdvTuesday.Location = new System.Drawing.Point(0, 56);
            this.sdvTuesday.Name = "sdvTuesday";
            this.sdvTuesday.OverTime2Value = "f0";
            this.sdvTuesday.OverTimeValue = "f0";
            this.sdvTuesday.Size = new System.Drawing.Size(440, 30);
            this.sdvTuesday.TabIndex = 3;
            // 
            // sdvSunday
            // 
            this.sdvSunday.DayOfWeek = "Sunday";
            this.sdvSunday.DisplayExcludedCheckBox = true;
            this.sdvSunday.Excluded = false;
            this.sdvSunday.Label = "Sunday";
            this.sdvSunday.Location = new System.Drawing.Point(0, 216);
            this.sdvSunday.Name = "sdvSunday";
            this.sdvSunday.OverTime2Value = "f0";
            this.sdvSunday.OverTimeValue = "f0";
            this.sdvSunday.Size = new System.Drawing.Size(440, 30);
            this.sdvSunday.TabIndex = 1;
            // 
            // sdvMonday
            // 
            this.sdvMonday.BackColor = System.Drawing.Color.Transparent;
            this.sdvMonday.DayOfWeek = "Monday";
            this.sdvMonday.DisplayExcludedCheckBox = true;
            this.sdvMonday.Excluded = false;
            this.sdvMonday.Label = "Monday";
            this.sdvMonday.Location = new System.Drawing.Point(0, 25);
            this.sdvMonday.Name = "sdvMonday";
            this.sdvMonday.OverTime2Value = "f0";
            this.sdvMonday.OverTimeValue = "f0";
            this.sdvMonday.Size = new System.Drawing.Size(440, 30);
            this.sdvMonday.TabIndex = 2;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 280);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(388, 21);
            this.label5.TabIndex = 25;
            this.label5.Text = "* Time on this day will not be included when calculating daily or weekly overtime" +
                ".";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SpecialDayOfWeekConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.sdvSaturday);
            this.Controls.Add(this.sdvFriday);
            this.Controls.Add(this.sdvThursday);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.sdvWednesday);
            this.Controls.Add(this.sdvTuesday);
            this.Controls.Add(this.sdvSunday);
            this.Controls.Add(this.sdvMonday);
            this.MaximumSize = new System.Drawing.Size(450, 350);
            this.MinimumSize = new System.Drawing.Size(450, 350);
            this.Name = "SpecialDayOfWeekConfig";
            this.Size = new System.Drawing.Size(450, 350);
            this.Load += new System.EventHandler(this.SpecialDayOfWeekConfig_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region IPolicyRuleConfigurationControl Members


        /// <summary>
        /// Implemented explicitly so the interface's Enabled maps onto the control's own Enabled,
        /// which in WinForms also disables the child controls.
        /// </summary>
        bool IPolicyRuleConfigurationControl.Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        #endregion
    }


}
