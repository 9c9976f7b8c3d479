/*
 * Edits one callout policy rule. On Load it fills the cost-code and pay-code lists from the shift
 * repository and adds any inactive code that the saved group values still point at. It then binds
 * the combo boxes and shows either the saved values or the rule's defaults. Every edit handler
 * sets a dirty flag, and Saving clears it after copying the controls back into the rule as
 * strings. Error runs the validators and shows their messages through the error provider. Rule
 * must be set before the control loads, because Load reads its policy group id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using garsaTra.Controls;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using Activity = garsaTra.EntityFramework.Entities.Activity;
using PolicyGroupValue = garsaTra.EntityFramework.Entities.PolicyGroupValue;

namespace garsaTra.Policies.CalloutPolicy.UI
{
    using Activity = garsaTra.EntityFramework.Entities.Activity;
    public partial class CalloutConfiguration : UserControl, IPolicyRuleConfigurationControl
    {
        /// <summary>
        /// Set through Rule; Saving writes the control values into this object.
        /// </summary>
        CalloutPolicyRule _rule;
        /// <summary>
        /// Kept apart from _standardPayCodes so the two pay-code boxes don't share one list and its
        /// binding position, and so each can receive its own inactive saved code.
        /// </summary>
        List<PayCode> _specialPayCodes;
        List<PayCode> _standardPayCodes;
        List<Activity> _costCodes;

        /// <summary>
        /// Dirty flag: set by every edit handler, cleared after Load and after Saving.
        /// </summary>
        bool _changed;

        public CalloutConfiguration()
        {
            InitializeComponent();
        }

        public IPolicyRule Rule
        {
            get { return _rule; }
            // The cast throws InvalidCastException when given any other IPolicyRule type.
            set { _rule = (CalloutPolicyRule) value; }
        }

        public bool Error
        {
            get { return HasError(); }
            // Assignments are ignored; the value is always recomputed from the controls.
            set { }
        }

        public bool Changed
        {
            get { return _changed; }
        }

        /// <summary>
        /// Each combo box must have a selection here, because SelectedValue.ToString() is called on
        /// it. Minimum hours are stored as the duration box's integer Value, e.g. 60 for the
        /// default "1h 00m", which LoadPolicyValues reads back with int.Parse.
        /// </summary>
        public void Saving()
        {
            _rule.CostCode = uiCostCode.SelectedValue.ToString();
            _rule.StandardPayCode = uiStandardPayCode.SelectedValue.ToString();
            _rule.StandardRate = uiStandardRate.Text;
            _rule.StandardMinimumHours = uiStandardMinimumHours.Value.ToString();
            _rule.SpecialStartTime = uiSpecialStartTime.Value.ToString();
            _rule.SpecialEndTime = uiSpecialEndTime.Value.ToString();
            _rule.SpecialPayCodeGuid = uiSpecialPayCode.SelectedValue.ToString();
            _rule.SpecialRate = uiSpecialRate.Text;
            _rule.SpecialMinimumHours = uiSpecialMinimumHours.Value.ToString();
            _changed = false;
        }

        private bool HasError()
        {
            // A disabled control reports no error and leaves its error icons unchanged.
            if (!Enabled)
                return false;
            // The || chain stops at the first failing check, so validators after it don't run and
            // their error icons are not refreshed on this call.
            var error =
                (!ValidateStartTimeAndEndTime() || !ValidateCostCode() || !ValidateScheduledShiftRate() ||
                 !ValidateOffShiftRate());
                
            garsaTra.Logging.Log.Error("Callout HasError: " + error.ToString(), null);
            return error;
        }

        private void CalloutConfiguration_Load(object sender, EventArgs e)
        {
            LoadInterfaceData();
            LoadPolicyValues();
            // Binding the lists and assigning values raise the change handlers, so the flag is
            // reset only after both steps.
            _changed = false;
        }

        private void LoadInterfaceData()
        {
            using (var repository = new ShiftQueryRepository())
            {
                // These lists must exist before LoadPolicyValues, which may append inactive codes
                // to them before binding.
                _costCodes = repository.GetActiveCostCodesAndNone();
                _standardPayCodes = repository.GetActivePayCodesAndNone();
                _specialPayCodes = repository.GetActivePayCodesAndNone();
            }
        }

        private void LoadPolicyValues()
        {
            using (var repository = new PolicyQueryRepository())
            {
                // The rule's id string must be a valid Guid, or Guid.Parse throws.
                var namedGroupValues = repository.GetPolicyGroupValues(Guid.Parse(_rule.PolicyGroupPolicyId));

                AddInactiveCostCodeAndPayCodesIfTheyAreSavedValue(namedGroupValues);
                // Binding comes after the inactive codes are added, because that step replaces the
                // list objects with newly sorted ones.
                BindDataSources();

                // When saved values exist they alone drive the controls, and the return below
                // skips the rule defaults.
                if (!DevExpress.XtraPrinting.Native.Helper.IsEmpty(namedGroupValues))
                {
                    foreach (PolicyGroupValue value in namedGroupValues)
                    {
                        // Names not listed here are ignored. Single throws if the saved id matches
                        // no entry or more than one, and Guid.Parse, int.Parse and DateTime.Parse
                        // throw on malformed text.
                        switch (value.Name)
                        {
                            case "CostCodeGuid":
                                // The "<None>" entry can also match a saved id.
                                uiCostCode.SelectedItem =
                                    _costCodes.Single(x => x.ActivityGUID == Guid.Parse(value.Value));
                                break;
                            case "StandardPayCodeGuid":
                                uiStandardPayCode.SelectedItem =
                                    _standardPayCodes.Single(x => x.PayCodeGuid == Guid.Parse(value.Value));
                                break;
                            case "StandardRate":
                                uiStandardRate.Text = value.Value;
                                break;
                            case "StandardMinimumHours":
                                uiStandardMinimumHours.Value = int.Parse(value.Value);
                                break;
                            case "SpecialStartTime":
                                uiSpecialStartTime.Value = DateTime.Parse(value.Value);
                                break;
                            case "SpecialEndTime":
                                uiSpecialEndTime.Value = DateTime.Parse(value.Value);
                                break;
                            case "SpecialPayCodeGuid":
                                uiSpecialPayCode.SelectedItem =
                                    _specialPayCodes.Single(x => x.PayCodeGuid == Guid.Parse(value.Value));
                                break;
                            case "SpecialRate":
                                uiSpecialRate.Text = value.Value;
                                break;
                            case "SpecialMinimumHours":
                                uiSpecialMinimumHours.Value = int.Parse(value.Value);
                                break;
                        }
                    }
                    return;
                }

                // No saved values: only the times and rates come from the rule. The cost and pay
                // codes stay on whatever item binding selected, and minimum hours keep the
                // designer default of 60.
                uiSpecialStartTime.Value = DateTime.Parse(_rule.SpecialStartTime);
                uiSpecialEndTime.Value = DateTime.Parse(_rule.SpecialEndTime);
                uiStandardRate.Text = _rule.StandardRate;
                uiSpecialRate.Text = _rule.SpecialRate;
            }
        }

        private void BindDataSources()
        {
            uiStandardPayCode.DataSource = _standardPayCodes;
            uiStandardPayCode.DisplayMember = "Name";
            uiStandardPayCode.ValueMember = "PayCodeGuid";

            uiSpecialPayCode.DataSource = _specialPayCodes;
            uiSpecialPayCode.DisplayMember = "Name";
            uiSpecialPayCode.ValueMember = "PayCodeGuid";

            uiCostCode.DataSource = _costCodes;
            uiCostCode.DisplayMember = "Description";
            uiCostCode.ValueMember = "ActivityGUID";
        }

        /// <summary>
        /// Looks up each saved code id. A code whose Status is 0 is added to its list, so a stored
        /// selection can still be found by the Single calls in LoadPolicyValues.
        /// </summary>
        private void AddInactiveCostCodeAndPayCodesIfTheyAreSavedValue(IEnumerable<PolicyGroupValue> namedGroupValues)
        {
            Activity costCode = null;
            PayCode standardPayCode = null;
            PayCode specialPayCode = null;
            using (QueryRepository repository = new QueryRepository())
            {
                foreach (PolicyGroupValue value in namedGroupValues)
                    switch (value.Name)
                    {
                        case "CostCodeGuid":
                            Guid costCodeGuid = Guid.Parse(value.Value);
                            // A later entry with the same name overwrites the earlier lookup, so
                            // only the last one counts.
                            costCode = repository.GetById<Activity>(costCodeGuid);
                            break;
                        case "StandardPayCodeGuid":
                            Guid standardPayCodeGuid = Guid.Parse(value.Value);
                            standardPayCode = repository.GetById<PayCode>(standardPayCodeGuid);
                            break;
                        case "SpecialPayCodeGuid":
                            Guid specialPayCodeGuid = Guid.Parse(value.Value);
                            specialPayCode = repository.GetById<PayCode>(specialPayCodeGuid);
                            break;
                    }
            }

            if (costCode != null && costCode.Status == 0)
            {
                _costCodes.Add(costCode);
                // OrderBy builds a new list, so the field is reassigned; the bound data source
                // must be set from it afterwards.
                _costCodes = _costCodes.OrderBy(x => x.Description).ToList();
            }
            if (standardPayCode != null && standardPayCode.Status == 0)
            {
                _standardPayCodes.Add(standardPayCode);
                _standardPayCodes = _standardPayCodes.OrderBy(x => x.Description).ToList();
            }
            if (specialPayCode != null && specialPayCode.Status == 0)
            {
                _specialPayCodes.Add(specialPayCode);
                _specialPayCodes = _specialPayCodes.OrderBy(x => x.Description).ToList();
            }
        }

        /// <summary>
        /// Each handler below only marks the rule as changed; it does not validate.
        /// </summary>
        private void uiCostCode_SelectedValueChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void uiStandardPayCode_SelectedValueChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void uiStandardRate_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void uiStandardMinimumHours_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void uiSpecialStart_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void uiSpecialEnd_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void uiSpecialPayCode_SelectedValueChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void uiSpecialRate_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private void uiSpecialMinimumHours_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        /// <summary>
        /// Returns -1 when either time Value is null. Otherwise it returns the absolute difference
        /// in whole minutes between the two DateTime properties. For example, 22:00 and 03:00 on
        /// the same day give |−19 h| = 1140; equal times give 0.
        /// </summary>
        private int CalculateDuration()
        {
            var duration = -1;
            if (uiSpecialEndTime.Value != null)
                if (uiSpecialStartTime.Value != null)
                    duration = Math.Abs((int) (uiSpecialEndTime.DateTime - uiSpecialStartTime.DateTime).TotalMinutes);
            return duration;
        }

        public int Duration
        {
            get { return CalculateDuration(); }
        }

        public bool IsValid
        {
            // Any duration above zero minutes passes; 0 and the -1 for missing times fail.
            get { return CalculateDuration() > 0; }
        }

        private bool ValidateStartTimeAndEndTime()
        {
            bool isValid = true;
            if (!IsValid)
            {
                // Both time boxes get the same message so the icon shows beside each of them.
                uiErrorProvider.SetError(uiSpecialStartTime, "Duration between Start Time and End Time must be at least 1 hour");
                uiErrorProvider.SetError(uiSpecialEndTime, "Duration between Start Time and End Time must be at least 1 hour");
                isValid = false;
            }
            else
            {
                // An empty string clears the icon set by an earlier failed check.
                uiErrorProvider.SetError(uiSpecialStartTime, "");
                uiErrorProvider.SetError(uiSpecialEndTime, "");
            }
            return isValid;
        }

        private void uiCostCode_Validating(object sender, CancelEventArgs e)
        {
            // The Validating handlers never set e.Cancel, so focus can still leave an invalid box;
            // they only update the icon.
            ValidateCostCode();
        }

        private bool ValidateCostCode()
        {
            var isValid = true;
            // Fails only when the selected value is Guid.Empty and the text is "<None>". The cast
            // throws if SelectedValue is null or is not a Guid.
            if ((Guid)uiCostCode.SelectedValue == Guid.Empty && uiCostCode.Text == "<None>")
            {
                uiErrorProvider.SetError(uiCostCode, "Pay Code must be selected");
                isValid = false;
            }
            else
            {
                uiErrorProvider.SetError(uiCostCode, "");
            }
            return isValid;
        }

        private void uiScheduledShiftRate_Validating(object sender, CancelEventArgs e)
        {
            ValidateScheduledShiftRate();
        }

        private bool ValidateScheduledShiftRate()
        {
            var isValid = true;
            // With the DropDownList style, the text is empty only when no item is selected.
            if (String.IsNullOrEmpty(uiStandardRate.Text))
            {
                uiErrorProvider.SetError(uiStandardRate, "Pay Rate must be selected");
                isValid = false;
            }
            else
            {
                uiErrorProvider.SetError(uiStandardRate, "");
            }
            return isValid;
        }

        private void uiOffShiftRate_Validating(object sender, CancelEventArgs e)
        {
            ValidateOffShiftRate();
        }

        private bool ValidateOffShiftRate()
        {
            var isValid = true;
            if (String.IsNullOrEmpty(uiSpecialRate.Text))
            {
                uiErrorProvider.SetError(uiSpecialRate, "Pay Rate must be selected");
                isValid = false;
            }
            else
            {
                uiErrorProvider.SetError(uiSpecialRate, "");
            }
            return isValid;
        }

        /// <summary>
        /// Explicit interface member that forwards to Control.Enabled, which HasError checks.
        /// </summary>
        bool IPolicyRuleConfigurationControl.Enabled { get { return Enabled; } set { Enabled = value; } }
    }
}
