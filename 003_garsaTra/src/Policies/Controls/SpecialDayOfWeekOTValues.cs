/*
 * Edits one weekday's two overtime thresholds, each a checkbox paired with a duration box and
 * exchanged as a string such as "t90". Every checkbox or duration change revalidates the pair,
 * shows any error beside the day label, then raises Changed. Each checkbox's Tag points to its
 * duration box, so one shared handler can enable or disable the matching box.
 */
using System;
using System.Windows.Forms;

namespace garsaTra.Policies.Controls
{
    public partial class SpecialDayOfWeekOTValues : UserControl
    {
        public event EventHandler<EventArgs> Changed;
        private bool _displayExcludedCheckBox = false;

        public SpecialDayOfWeekOTValues()
        {
            InitializeComponent();

            // The Tag links each checkbox to its duration box for CheckChanged; chkExclude has no
            // Tag, so it only raises Changed.
            chkOT.Tag = tdbOT;
            chkOT2.Tag = tdbOT2;
        }

        private void chkExclude_CheckedChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        public bool DisplayExcludedCheckBox
        {
            get { return _displayExcludedCheckBox; }
            set 
            {
                chkExclude.Visible = value;
                _displayExcludedCheckBox = value;
            }
        }

        /// <summary>
        /// Validation runs before Changed is raised, so listeners already see the updated error
        /// state.
        /// </summary>
        protected void OnChanged()
        {
            ValidEntries();
            if (Changed != null)
                Changed(this, new EventArgs());
        }

        public string DayOfWeek
        {
            get { return lblWeekday.Text; }
            set { lblWeekday.Text = value; }
        }

        public string OverTimeValue
        {
            get { return GetOTValue(chkOT, tdbOT); }
            set { SetOTValue(chkOT, tdbOT, value); }
        }

        public string OverTime2Value
        {
            get { return GetOTValue(chkOT2, tdbOT2); }
            set { SetOTValue(chkOT2, tdbOT2, value); }
        }

        public bool Excluded
        {
            get { return chkExclude.Checked; }
            set { chkExclude.Checked = value; }
        }

        public string Label
        {
            get { return lblWeekday.Text; }
            set { lblWeekday.Text = value; }
        }

        private string GetOTValue(CheckBox Enabled, garsaTra.Controls.TimeDurationBox Duration)
        {
            return string.Format("{0}{1}", Enabled.Checked ? "t":"f", Duration.Value);
        }

        /// <summary>
        /// Expects "t" or "f" followed by an integer, e.g. "f45" unchecks the box and sets 45; an
        /// empty, bare-letter or non-numeric string throws. Setting Checked can trigger
        /// CheckChanged and so Changed, and the duration box's enabled state follows the check.
        /// </summary>
        private void SetOTValue(CheckBox Enabled, garsaTra.Controls.TimeDurationBox Duration, string Value)
        {
            Enabled.Checked = Value.Substring(0, 1) == "t";
            Duration.Value = Convert.ToInt32(Value.Substring(1));
            Duration.Enabled = Enabled.Checked;
        }

        private void CheckChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Tag != null)
                ((garsaTra.Controls.TimeDurationBox)((CheckBox)sender).Tag).Enabled = ((CheckBox)sender).Checked;

            OnChanged();
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        public bool ValidEntries()
        {
            // Both rules apply only when both boxes are checked; e.g. 60 and 30 gives the first
            // message, since overtime must be below doubletime.
            if (tdbOT.Value >= tdbOT2.Value && chkOT2.Checked && chkOT.Checked)
                erpError.SetError(lblWeekday, "Overtime value must be less than doubletime value.");
            else if (chkOT.Checked && tdbOT.Value == 0 && chkOT2.Checked && tdbOT2.Value == 0)
                erpError.SetError(lblWeekday, "Overtime and doubletime values can not both be set to zero.");
            else
                erpError.SetError(lblWeekday, "");
            // Validity is read back from the error text, where empty means valid.
            return erpError.GetError(lblWeekday).Length == 0;
        }        

        private void SpecialDayOfWeekOTValues_Load(object sender, EventArgs e)
        {

        }
    }
}
