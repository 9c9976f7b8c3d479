/*
 * Shows a negative row's DeductTime flag as a checkbox and keeps the two in step: assigning the
 * row copies the flag into the box, and each toggle writes the flag back to the row.
 */
using System;
using System.Windows.Forms;
using garsaTra.Policies.DataLayer.AdvancedAutoLunch;

namespace garsaTra.Policies.AdvancedAutoLunchPolicy
{
    public partial class NegativeAdvancedAutoLunchUserControl : UserControl
    {
        public NegativeAdvancedAutoLunchPolicyRow _advancedAutoLunchValues;

        public NegativeAdvancedAutoLunchPolicyRow AdvancedAutoLunchValues
        {
            get { return _advancedAutoLunchValues; }
            set
            {
                _advancedAutoLunchValues = value;
                // Null, which the designer assigns, leaves the checkbox unchanged.
                if (_advancedAutoLunchValues != null)
                {
                    uiDeductTimeCheckBox.Checked = AdvancedAutoLunchValues.DeductTime;
                }
            }
        }


        public NegativeAdvancedAutoLunchUserControl()
        {
            InitializeComponent();
        }

        private void uiDeductTimeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            AdvancedAutoLunchValues.DeductTime = uiDeductTimeCheckBox.Checked;
        }
    }
}
