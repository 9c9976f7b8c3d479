/*
 * The panel converts between the rule's hour values and the duration boxes' whole minutes,
 * multiplying by 60 on the way in and dividing on the way out. _changed becomes true on any text
 * edit and is cleared only by Saving. The Error flag is just the visibility of the red prompt
 * label, which the caller sets.
 */
using System;
using System.Windows.Forms;
using garsaTra.Controls;

namespace garsaTra.Policies.TortevelDailyOvertimePolicy
{
    /// <summary>
    /// Settings panel of the Tortevel daily overtime rule: the daily regular limit and the weekly
    /// OT1 cap, entered as durations (whole minutes) and read back as hours.
    /// </summary>
    public class TortevelRuleConfiguration : UserControl, IPolicyRuleConfigurationControl
    {
        private TortevelDailyOvertime _rule;
        private bool _changed = false;
        private readonly TimeDurationBox tdbRegularMax = new TimeDurationBox();
        private readonly TimeDurationBox tdbWeeklyOT1Max = new TimeDurationBox();
        private readonly Label lblError = new Label();

        public TortevelRuleConfiguration(TortevelDailyOvertime rule)
        {
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
            layout.Controls.Add(new Label { Text = "Daily regular hours", AutoSize = true }, 0, 0);
            layout.Controls.Add(tdbRegularMax, 1, 0);
            layout.Controls.Add(new Label { Text = "Weekly OT1 limit", AutoSize = true }, 0, 1);
            layout.Controls.Add(tdbWeeklyOT1Max, 1, 1);
            lblError.Text = "Please enter the daily regular hours.";
            lblError.ForeColor = System.Drawing.Color.Red;
            lblError.AutoSize = true;
            lblError.Visible = false;
            layout.Controls.Add(lblError, 0, 2);
            layout.SetColumnSpan(lblError, 2);
            Controls.Add(layout);

            _rule = rule;
            // Hours become whole minutes by truncation; for example, 7.5 h gives 450 and 7.999 h
            // gives 479.
            tdbRegularMax.Value = (int)(_rule.RegularMax * 60);
            tdbWeeklyOT1Max.Value = (int)(_rule.WeeklyOT1Max * 60);
            // The handlers are attached after the initial values are loaded, so loading does not
            // mark the panel changed.
            tdbRegularMax.TextChanged += (sender, e) => _changed = true;
            tdbWeeklyOT1Max.TextChanged += (sender, e) => _changed = true;
            _changed = false;
        }

        public decimal RegularMax
        {
            // Minutes are divided by 60 and rounded to two places; for example, 455 gives 7.58.
            // The value does not come back to the exact hours given.
            get { return Math.Round((decimal)tdbRegularMax.Value / 60, 2); }
            set { tdbRegularMax.Value = (int)(value * 60); }
        }

        public decimal WeeklyOT1Max
        {
            get { return Math.Round((decimal)tdbWeeklyOT1Max.Value / 60, 2); }
            set { tdbWeeklyOT1Max.Value = (int)(value * 60); }
        }

        public IPolicyRule Rule
        {
            get { return _rule; }
            // The cast throws InvalidCastException when the rule is not a TortevelDailyOvertime.
            set { _rule = (TortevelDailyOvertime)value; }
        }

        public bool Error
        {
            get { return lblError.Visible; }
            set { lblError.Visible = value; }
        }

        public bool Changed
        {
            // Any edit sets this, including one that restores the original value.
            get { return _changed; }
        }

        public void Saving()
        {
            // The caller calls this when it saves the panel, so later edits count as new changes.
            _changed = false;
        }
    }
}
