using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using garsaTra.Policies.OvertimeRebalancingPolicy.Models;
using garsaTra.Resources;
using garsaTra.Resources.Icons;
using garsaTra.Controls;
using Icon = garsaTra.Resources.Icons.Icon;

namespace garsaTra.Policies.OvertimeRebalancingPolicy.UI
{
    /// <summary>
    /// Provides a configuration Window for the the Business Rule: OvertimeRebalancingPolicyRule
    /// Sets up Policy Rule through Interface
    /// </summary>
    /// <remarks>Implements UserControl, IPolicyRuleConfigurationControl</remarks>
    public partial class OvertimeRebalancingConfiguration : UserControl, IPolicyRuleConfigurationControl
    {
        /// <summary>
        /// This must be assigned through Rule before the control loads. The setter's cast throws
        /// InvalidCastException for any other IPolicyRule type.
        /// </summary>
        private OvertimeRebalancingPolicyRule _rule;
        private OvertimeRebalancingRuleValues _ruleValues;
        private bool _changed;
        
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OvertimeRebalancingConfiguration"/> class.
        /// </summary>
        public OvertimeRebalancingConfiguration()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets or sets the <see cref="garsaTra.Policies.IPolicyRule"/> to display/edit as an  <see cref="garsaTra.Policies.OvertimeRebalancingPolicy.OvertimeRebalancingPolicyRule"/> Rule.
        /// </summary>
        /// <value>An instance of a <see cref="garsaTra.Policies.IPolicyRule"/></value>
        public IPolicyRule Rule
        {
            //Get Rule Values
            get { return _rule; }
            //Set Rule Values
            set { _rule = (OvertimeRebalancingPolicyRule)value; }
        }

        //Use for validation check at the time of saving
        public bool Error
        {
            // Always false, and the setter discards its value.
            get { return false; }
            set { }
        }

        //Use change tracking
        public bool Changed
        {
            get { return _changed; }
        }

        //Interface Method - Save Policy Values 
        public void Saving()
        {
            // Requires the Load event to have run first, since it creates _ruleValues and fills
            // the combo box that saving reads.
            SavePolicyValues();
            // After a save, the panel reports no unsaved changes.
            _changed = false;
        }

        bool IPolicyRuleConfigurationControl.Enabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }
        #endregion

        #region Private Methods

        //Load control images
        private void LoadDisplay()
        {
            uiDayAddButton.Image = Resource.GetIcon(Icon.Right_arrow, IconSizes.Size16x16).ToBitmap();
            uiRemoveDayButton.Image = Resource.GetIcon(Icon.Left_arrow, IconSizes.Size16x16).ToBitmap();
        }

        //Load policy Values
        private void LoadPolicyValues()
        {
            _ruleValues = new OvertimeRebalancingRuleValues();
            LoadThreshold();
            LoadTimeAllocationModels();
            // The checkbox state is loaded independently of the preferred-day lists.
            uiUsePreferredDaysCheckBox.Checked = _ruleValues.GetUsePreferredDaysCheckValue(_rule.OvertimeRebalancingUsePreferredDays);
            LoadPreferredDays();
        }

        //Load Threshold
        private void LoadThreshold()
        {
            //Set Threshold to home control of type 'garsaTra.Controls.TimeDurationBox'
            uiOvertimeRebalancingThresholdTimeDurationBox.Value = _ruleValues.GetThresholdValue(_rule.OvertimeRebalancingThreshold);
            // The value is in minutes, so 1440 is 24 hours. The designer leaves MaxValue at 0.
            uiOvertimeRebalancingThresholdTimeDurationBox.MaxValue = 1440; //Set max threshold value = 1440 minutes i.e 24 Hrs
        }

        //Load Time Allocation model
        private void LoadTimeAllocationModels()
        {
           //Add enum values in combo box
            foreach (OvertimeRebalancingTimeAllocationModel item in Enum.GetValues(typeof(OvertimeRebalancingTimeAllocationModel)))
            {
                // Underscores become spaces for display. Loading selects by this same text, and
                // saving passes this text back to SetTimeAllocationModel.
                uiOvertimeRebalancingTimeAllocationModelComboBox.Items.Add(item.ToString().Replace('_', ' '));
            }

            //Set currently selected to previously saved
            if (!String.IsNullOrEmpty(_rule.OvertimeRebalancingTimeAllocationModel))
            {
                // The rule stores the model as a number in a string. It is cast to the enum and
                // formatted like the list items, so "2" selects the item whose text is the enum
                // name with underscores shown as spaces. A non-numeric value throws here.
                uiOvertimeRebalancingTimeAllocationModelComboBox.SelectedItem =
                 ((OvertimeRebalancingTimeAllocationModel)Convert.ToInt16(_rule.OvertimeRebalancingTimeAllocationModel)).ToString().Replace('_', ' ');
            }
        }

        //Load preferred days
        private void LoadPreferredDays()
        {
            string[] preferredDays=_ruleValues.GetPreferredDaysValue(_rule.OvertimeRebalancingPreferredDays);

            // Adding all the days of the week to uiDaysListBox except the preferred days
            foreach (int day in Enum.GetValues(typeof(DayOfWeek)))
            {
                // Preferred days are stored as DayOfWeek numbers, where 0 is Sunday. Comparing
                // invariant-culture strings puts each weekday in exactly one of the two lists.
                if(!preferredDays.Contains(day.ToString(CultureInfo.InvariantCulture))){
                    uiDaysListBox.Items.Add((DayOfWeek)Enum.ToObject(typeof(DayOfWeek), day));
                }
            }

            //Add preferred days into PreferredDays listbox
            if (preferredDays.Length > 0)
            {
                foreach (string day in preferredDays)
                {
                    // Preferred days keep the order in which they were stored.
                    uiPreferredDaysListBox.Items.Add((DayOfWeek)Enum.Parse(typeof(DayOfWeek),day));
                }            
            }
        }

        //Save Policy Values

        private void SavePolicyValues()
        {
            //Save time allocation model
            if (uiOvertimeRebalancingTimeAllocationModelComboBox.SelectedItem != null)
            _rule.OvertimeRebalancingTimeAllocationModel=
                _ruleValues.SetTimeAllocationModel(uiOvertimeRebalancingTimeAllocationModelComboBox.SelectedItem.ToString());

            //Save Threshold Value
            if (uiOvertimeRebalancingThresholdTimeDurationBox.IsValid)
            {
                // Receives both the edited value and the current stored value.
                _rule.OvertimeRebalancingThreshold =
                    _ruleValues.SetThreshold((decimal)uiOvertimeRebalancingThresholdTimeDurationBox.Value, _rule.OvertimeRebalancingThreshold).
                       ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // If the box holds an invalid entry, the previously stored threshold is kept. That
                // stored text must parse as an invariant-culture decimal.
                _rule.OvertimeRebalancingThreshold = _ruleValues.SetThreshold(Decimal.Parse(_rule.OvertimeRebalancingThreshold, CultureInfo.InvariantCulture), _rule.OvertimeRebalancingThreshold).
                      ToString(CultureInfo.InvariantCulture);
            }
            _rule.OvertimeRebalancingPreferredDays = GetPreferredDaysForSave();
            _rule.OvertimeRebalancingUsePreferredDays = uiUsePreferredDaysCheckBox.Checked.ToString();
        }

        //Get preferred days to be saved
        private string GetPreferredDaysForSave()
        {
            // Items are DayOfWeek values, stored as their numbers in list order. For example,
            // Monday and Wednesday build ",1,3", and the leading comma is then dropped, giving
            // "1,3". An empty list saves "".
            string preferredDays = uiPreferredDaysListBox.Items.Cast<object>().Aggregate(string.Empty,
               (current, day) => string.Format("{0},{1}", current, (int)Enum.Parse(typeof(DayOfWeek), day.ToString(), true)));
            if (!string.IsNullOrEmpty(preferredDays))
            {
                preferredDays = preferredDays.Substring(1);
            }
            return preferredDays;
        }
        #endregion

        #region User Interface events

        //Control Load event
        private void OvertimeRebalancingConfiguration_Load(object sender, EventArgs e)
        {
            LoadDisplay();//Load display images
            LoadPolicyValues();//Load Policy Value
            // Filling the controls fires their change handlers, so the flag is cleared only after
            // loading finishes.
            _changed = false;
        }

        //Day add image button click event
        private void uiDayAddButton_Click(object sender, EventArgs e)
        {
            if (uiDaysListBox.SelectedItem != null && uiDaysListBox.SelectedIndex>-1)
            {
                // The item is added before it is removed, because removing it first would change
                // SelectedItem.
                uiPreferredDaysListBox.Items.Add(uiDaysListBox.SelectedItem);
                uiDaysListBox.Items.Remove(uiDaysListBox.SelectedItem);
                _changed = true;
            }
        }

        //Day remove image button click event
        private void uiRemoveDayButton_Click(object sender, EventArgs e)
        {
            if (uiPreferredDaysListBox.SelectedItem != null && uiPreferredDaysListBox.SelectedIndex > -1)
            {
                // The item is added before it is removed, for the same reason as when adding a
                // day.
                uiDaysListBox.Items.Add(uiPreferredDaysListBox.SelectedItem);
                uiPreferredDaysListBox.Items.Remove(uiPreferredDaysListBox.SelectedItem);
                _changed = true;
            }
        }

        //Threshold TextChanged Event
        private void uiOvertimeRebalancingThresholdTimeDurationBox_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        //allocation model selection changed event
        private void uiOvertimeRebalancingTimeAllocationModelComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        //use preferred days checkBox check changed event
        private void uiUsePreferredDaysCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        //preferred days changed event
        private void uiPreferredDaysListBox_ValueMemberChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        //threshold text validated event
        private void uiOvertimeRebalancingThresholdTimeDurationBox_Validated(object sender, EventArgs e)
        {
            TimeDurationBox td = (TimeDurationBox) sender;
            if (td.IsValid)
            {
                uiOvertimeRebalancingThresholdTimeDurationBox.Value = td.Value;
            }
        }
        #endregion
    }
}
