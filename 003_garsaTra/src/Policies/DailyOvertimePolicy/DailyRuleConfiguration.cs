/*
 * Edits a daily rule's two hour limits in duration boxes that work in minutes, and reports edits
 * and validation errors to the owning rule. Each constructor copies the limits into the boxes,
 * converting hours to minutes, and then clears the change flag. The properties convert minutes
 * back to hours. Error drives the hidden error label, and the interface's Enabled maps to the
 * control's own Enabled.
 */
#region Using
using System;
using System.Data;
using System.Windows.Forms;

using garsaTra.AddIns;

using garsaTra.Policies.DataLayer;
using garsaTra.Logging;
#endregion

namespace garsaTra.Policies.DailyOvertimePolicy
{
    public partial class DailyRuleConfiguration : UserControl, IPolicyRuleConfigurationControl
    {
        /// <summary>
        /// Set only by the DailyOvertime constructor or the Rule setter; the DailyOvertimeBase
        /// constructor leaves it null.
        /// </summary>
        private DailyOvertime _rule;
        private bool _changed = false;

        public DailyRuleConfiguration(DailyOvertime Daily)
        {
            Log.Verbose("DailyOvertime DailyRuleConfiguration Start");
            InitializeComponent();

            _rule = Daily;

            // Converts hours to minutes, dropping any fraction: 8.5 becomes 510 and 7.999 becomes
            // 479.
            tdbRegularMax.Value = (int)(_rule.RegularMax * 60);
            tdbOvertimeMax.Value = (int)(_rule.OvertimeMax * 60);

            // Finished Constructing
            _changed = false;
        }

        /// <summary>
        /// The settings panel of the shift and site daily overtime rules: the same limits, each
        /// entered only while it is enabled.
        /// </summary>
        public DailyRuleConfiguration(DailyOvertimeBase Daily)
        {
            InitializeComponent();

            tdbRegularMax.Value = (int)(Daily.RegularMax * 60);
            tdbOvertimeMax.Value = (int)(Daily.OvertimeMax * 60);
            RegularMaxEnabled = Daily.RegularMaxEnabled;
            OvertimeMaxEnabled = Daily.OvertimeMaxEnabled;

            _changed = false;
        }

        #region Public Properties

        public bool RegularMaxEnabled
        {
            get { return tdbRegularMax.Enabled; }
            set { tdbRegularMax.Enabled = value; }
        }

        public bool OvertimeMaxEnabled
        {
            get { return tdbOvertimeMax.Enabled; }
            set { tdbOvertimeMax.Enabled = value; }
        }

        public Decimal OvertimeMax
        {
            // Converts minutes back to hours, rounded to two places: 500 minutes give 8.33 and 450
            // give 7.5.
            get { Log.Information("DailyOvertime DailyRuleConfiguration Get OvertimeMax: " + tdbOvertimeMax.Text); return Math.Round((Decimal)tdbOvertimeMax.Value / 60, 2); }
            set { Log.Information("DailyOvertime DailyRuleConfiguration Set OvertimeMax: " + value); tdbOvertimeMax.Value = (int)(value * 60); }
        }

        public Decimal RegularMax
        {
            get { Log.Information("DailyOvertime DailyRuleConfiguration Get RegularMax: " + tdbRegularMax.Text); return Math.Round((Decimal)tdbRegularMax.Value / 60, 2);  }
            set { Log.Information("DailyOvertime DailyRuleConfiguration Set RegularMax: " + value); tdbRegularMax.Value = (int)(value * 60); }
        }
        #endregion

        #region Components

        /// <summary>
        /// Any text edit in either box marks the control as changed until Saving is called.
        /// </summary>
        private void tdbRegularMax_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void tdbOvertimeMax_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        #endregion

        #region Implementation

        public bool Changed
        {
            get
            {
                return _changed;
            }
        }

        public IPolicyRule Rule
        {
            get { Log.Verbose("DailyOvertime DailyRuleConfiguration Get Rule"); return _rule; }
            // The cast throws InvalidCastException for any rule that is not a DailyOvertime.
            set { Log.Verbose("DailyOvertime DailyRuleConfiguration Set Rule"); _rule = (DailyOvertime)value; }
        }


        /// <summary>
        /// Backed by the error label's visibility, which DailyOvertime.ValidEntries sets.
        /// </summary>
        public bool Error
        {
            get
            { Log.Verbose("DailyOvertime DailyRuleConfiguration Get Error: " + lblError.Visible.ToString()); return lblError.Visible; }
            set
            { Log.Verbose("DailyOvertime DailyRuleConfiguration Set Error: " + value.ToString()); lblError.Visible = value; }
        }

        public void Saving()
        {
            _changed = false;
        }

        /// <summary>
        /// Maps straight to Control.Enabled, the same state that DailyOvertime reads as its Enabled
        /// flag.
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

    }
}
