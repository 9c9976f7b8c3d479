/*
 * Edits the two overtime thresholds of a shift overtime rule, where each checkbox enables its own
 * time box. On load the control fills itself from the stored policy group values for the rule's
 * policy group id, or from the rule's own fields when none are stored. Any later edit sets a
 * changed flag. Error reports whether either box's text fails to parse as a date/time, and Saving
 * writes the checkbox states and times back into the rule as strings and clears the flag. Rule
 * must be set before the control loads, because loading reads it.
 */
using garsaTra.EntityFramework.QueryRepository;
using DevExpress.XtraPrinting.Native;
using System;
using System.Windows.Forms;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.Policies.ShiftOvertimeAfterPolicy.UI
{
    public partial class ShiftOvertimeAfterConfig : UserControl, IPolicyRuleConfigurationControl
    {
        #region Class Fields

        private ShiftOvertimeAfterPolicyRule _rule;
        /// <summary>
        /// Set by every checkbox or time-box edit; cleared after loading and after Saving.
        /// </summary>
        private bool _changed;

        #endregion Class Fields

        #region Public Properties

        public IPolicyRule Rule
        {
            get { return _rule; }
            // The cast throws InvalidCastException for any rule that is not a
            // ShiftOvertimeAfterPolicyRule.
            set { _rule = (ShiftOvertimeAfterPolicyRule)value; }
        }

        /// <summary>
        /// Recomputed on every read; assignments are ignored.
        /// </summary>
        public bool Error
        {
            get
            {
                return HasError();
            }
            set { }
        }

        public bool Changed
        {
            get { return _changed; }
        }

        #endregion Public Properties

        #region Constructors

        public ShiftOvertimeAfterConfig()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Class Methods

        /// <summary>
        /// Flags are stored as "True"/"False", which LoadPolicyValues reads back
        /// case-insensitively. Times are stored as current-culture short time strings, which
        /// DateTime.Parse reads back.
        /// </summary>
        public void Saving()
        {
            _rule.UseOT1 = uiOT1CheckBox.Checked.ToString();
            _rule.UseOT2 = uiOT2CheckBox.Checked.ToString();

            _rule.OT1After = uiOT1AfterTimeEntryBox.Value.ToShortTimeString();
            _rule.OT2After = uiOT2AfterTimeEntryBox.Value.ToShortTimeString();

            _changed = false;
        }

        private bool HasError()
        {
            var hasError = !ValidateTimeEntryBox(uiOT1AfterTimeEntryBox);
            // Short-circuits, so the second box is checked only when the first one parses. Both
            // boxes are validated even when their checkbox is off.
            hasError = hasError || !ValidateTimeEntryBox(uiOT2AfterTimeEntryBox);

            return hasError;
        }

        private bool ValidateTimeEntryBox(Janus.Windows.CalendarCombo.CalendarCombo control)
        {
            DateTime parse;
            return DateTime.TryParse(control.Text, out parse);
        }

        #endregion Class Methods

        #region Form Events

        private void ShiftOvertimeAfterConfig_Load(object sender, EventArgs e)
        {
            LoadPolicyValues();
            // Filling the controls fires CheckedChanged and TextChanged, which set the flag, so it
            // is reset afterwards.
            _changed = false;
        }

        private void uiOT1CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            uiOT1AfterTimeEntryBox.Enabled = uiOT1CheckBox.Checked;
            _changed = true;
        }

        private void uiOT2CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            uiOT2AfterTimeEntryBox.Enabled = uiOT2CheckBox.Checked;
            _changed = true;
        }

        private void uiOT1AfterTimeEntryBox_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void uiOT2AfterTimeEntryBox_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        #endregion Form Events

        #region Helper Methods

        private void LoadPolicyValues()
        {
            using (var unitOfWork = new PolicyQueryRepository())
            {
                // Guid.Parse throws FormatException if the stored id is not a GUID.
                var values = unitOfWork.GetPolicyGroupValues(Guid.Parse(_rule.PolicyGroupPolicyId));
                if (!values.IsEmpty())
                {
                    foreach (var value in values)
                    {
                        // Unknown names are skipped, and for a duplicate name the last value wins.
                        switch (value.Name)
                        {
                            case "UseOT1":
                                // Any text other than "true" in any letter case leaves the box
                                // unchecked.
                                uiOT1CheckBox.Checked = value.Value.ToUpper() == "TRUE";
                                uiOT1AfterTimeEntryBox.Enabled = uiOT1CheckBox.Checked;

                                break;

                            case "UseOT2":
                                uiOT2CheckBox.Checked = value.Value.ToUpper() == "TRUE";
                                uiOT2AfterTimeEntryBox.Enabled = uiOT2CheckBox.Checked;

                                break;

                            case "OT1After":
                                // DateTime.Parse throws FormatException if the stored time does
                                // not parse.
                                uiOT1AfterTimeEntryBox.Value = DateTime.Parse(value.Value);

                                break;

                            case "OT2After":
                                uiOT2AfterTimeEntryBox.Value = DateTime.Parse(value.Value);

                                break;
                        }
                    }
                }
                else
                {
                    // Fallback when no group values are stored: the rule's own defaults are used.
                    uiOT1CheckBox.Checked = _rule.UseOT1.ToUpper() == "TRUE";
                    uiOT2CheckBox.Checked = _rule.UseOT2.ToUpper() == "TRUE";

                    uiOT1AfterTimeEntryBox.Enabled = uiOT1CheckBox.Checked;
                    uiOT2AfterTimeEntryBox.Enabled = uiOT2CheckBox.Checked;

                    uiOT1AfterTimeEntryBox.Value = DateTime.Parse(_rule.OT1After);
                    uiOT2AfterTimeEntryBox.Value = DateTime.Parse(_rule.OT2After);
                }
            }
        }

        #endregion Helper Methods
    }
}
