/*
 * Edits one auto-lunch policy row in a modal dialog and shows the positive or negative sub-control
 * according to the row's runtime type. The constructor stores the row, policy and repository and
 * sets up the sub-control. The Shown handler then fills the duration boxes and binds the
 * description. OK writes the boxes back into the row, checks it against the policy's stored rows
 * from the repository, and closes the dialog only when every check passes. Edits go into the
 * passed row in place, so values written by a failed OK stay in it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using garsaTra.Common;
using garsaTra.Controls;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies.DataLayer.AdvancedAutoLunch;
using garsaTra.Resources;

namespace garsaTra.Policies.AdvancedAutoLunchPolicy
{
    public partial class AdvancedAutoLunchForm : Form
    {
        private AdvancedAutoLunchPolicyRow _advancedAutoLunchValues;
        private AdvancedAutoLunch _advancedAutoLunch;
        private PolicyQueryRepository _policyQueryRepo;
        /// <summary>
        /// True when editing a row that is already stored. It skips the duplicate-description check
        /// and makes the 24-hour total replace that row's old length instead of adding to it.
        /// </summary>
        private bool _update;


        public AdvancedAutoLunchForm()
        {
        }

        public AdvancedAutoLunchForm(AdvancedAutoLunchPolicyRow DataToDisplay, AdvancedAutoLunch advancedAutoLunch, PolicyQueryRepository policyQueryRepo, bool update = false)
        {
            _advancedAutoLunchValues = DataToDisplay;
            _advancedAutoLunch = advancedAutoLunch;
            _policyQueryRepo = policyQueryRepo;
            _update = update;

            InitializeComponent();

            Icon = Resource.GetIcon(Resources.Icons.Icon.garsaTraBlack);
            if (_advancedAutoLunchValues.Description.Length > 0)
            {
                Text = string.Format("{0} - Advanced Auto Lunch", _advancedAutoLunchValues.Description);
            }

            // The designer shows the negative control and hides the positive one, so a row of
            // neither type keeps those defaults with no values assigned.
            if (_advancedAutoLunchValues is NegativeAdvancedAutoLunchPolicyRow)
            {
                uiPositiveAdvancedAutoLunchUserControl.Visible = false;
                uiNegativeAdvancedAutoLunchUserControl.Visible = true;
                uiNegativeAdvancedAutoLunchUserControl.AdvancedAutoLunchValues = (NegativeAdvancedAutoLunchPolicyRow) _advancedAutoLunchValues;
            }
            else if (_advancedAutoLunchValues is PositiveAdvancedAutoLunchPolicyRow)
            {
                uiNegativeAdvancedAutoLunchUserControl.Visible = false;
                uiPositiveAdvancedAutoLunchUserControl.Visible = true;
                uiPositiveAdvancedAutoLunchUserControl.AdvancedAutoLunchValues = (PositiveAdvancedAutoLunchPolicyRow) _advancedAutoLunchValues;
            }

        }

        public void AdvancedAutoLunchForm_Shown(object sender, EventArgs e)
        {
            BindAdvancedAutoLunch();
        }

        /// <summary>
        /// Runs from Shown, after construction. The description is data-bound, so typed text
        /// reaches the row through the binding. The durations are copied once and written back only
        /// by the OK handler. Cumulative is the designer's default radio, so only the uninterrupted
        /// case needs switching.
        /// </summary>
        public virtual void BindAdvancedAutoLunch()
        {
            uiDescriptionTextbox.DataBindings.Add("Text", _advancedAutoLunchValues, "Description");

            uiHoursWOBreak.Value = _advancedAutoLunchValues.MinutesWOBreak;
            uiShiftLength.Value = _advancedAutoLunchValues.ShiftLengthMinutes;
            uiMealLength.Value = _advancedAutoLunchValues.MealLengthMinutes;
            uiPlaceholderLength.Value = _advancedAutoLunchValues.MinutesToConstituteBreak;
            if (_advancedAutoLunchValues.BreakType == BreakType.UninterruptedTime)
            {
                uiCumulativeBreakRadio.Checked = false;
                uiUninterruptedBreakRadio.Checked = true;
            }


        }

        /// <summary>
        /// The row is updated before validation so that CheckForErrors reads the new values. A
        /// DialogResult of None keeps the modal dialog open so the marked fields can be corrected.
        /// </summary>
        public virtual void uiOkButton_Click(object sender, EventArgs e)
        {
            _advancedAutoLunchValues.MinutesWOBreak = uiHoursWOBreak.Value;
            _advancedAutoLunchValues.ShiftLengthMinutes = uiShiftLength.Value;
            _advancedAutoLunchValues.MealLengthMinutes = uiMealLength.Value;
            _advancedAutoLunchValues.MinutesToConstituteBreak = uiPlaceholderLength.Value;
            _advancedAutoLunchValues.BreakType = uiUninterruptedBreakRadio.Checked ? BreakType.UninterruptedTime : BreakType.CumulativeTime;


            // Clears marks left by an earlier failed OK.
            uiDescriptionErrorProvider.Clear();
            bool good = CheckForErrors();
            if (good)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Every check runs even after one fails, so all invalid fields are marked at once.
        /// </summary>
        private bool CheckForErrors()
        {
            List<AdvancedAutoLunchPolicyRow> pivotData =
                    _advancedAutoLunch.GetPolicyDataRows(_policyQueryRepo, new Guid(_advancedAutoLunch.PolicyGroupPolicyID));

            // On a new row, an exact, case-sensitive match against these stored descriptions marks
            // a duplicate.
            List<string> currentDescriptions = pivotData.Select(row => row.Description).ToList();

            bool correct = true;
            if (_advancedAutoLunchValues.Description == String.Empty)
            {
                uiDescriptionErrorProvider.SetError(uiDescriptionTextbox, "A description must be entered.");
                correct = false;
            }
            else if (!_update && currentDescriptions.Contains(_advancedAutoLunchValues.Description))
            {
                uiDescriptionErrorProvider.SetError(uiDescriptionTextbox, "This description is already in use.");
                correct = false;
            }

            // 1440 is the number of minutes in a day. Example: stored shifts of 600 and 480 plus a
            // new 420 give 1500. That is 60 minutes over, so the message offers 420 - 60 = 360 as
            // the longest shift that fits.
            int sum = GetTotalMinutesForTheDay(pivotData);

            if (sum > 1440)
            {
                int minutesNotAvailable = sum - 1440;
                string maxShiftLength = Common.DateTimeMethods.FormatTime(_advancedAutoLunchValues.ShiftLengthMinutes - minutesNotAvailable);
                uiDescriptionErrorProvider.SetError(uiShiftLength, String.Format("Combined shift lengths must be within a 24 hour time frame.\nMax available time is {0}.", maxShiftLength));
                correct = false;
            }
            if (_advancedAutoLunchValues.MinutesWOBreak > _advancedAutoLunchValues.ShiftLengthMinutes)
            {
                uiDescriptionErrorProvider.SetError(uiHoursWOBreak, String.Format("Hours w/o break must be less than or equal to shift length."));
                correct = false;
            }
            if (_advancedAutoLunchValues.MealLengthMinutes > _advancedAutoLunchValues.ShiftLengthMinutes)
            {
                uiDescriptionErrorProvider.SetError(uiMealLength, String.Format("Meal length must be less than or equal to shift length."));
                correct = false;
            }
            if (_advancedAutoLunchValues.MinutesToConstituteBreak > _advancedAutoLunchValues.MealLengthMinutes)
            {
                uiDescriptionErrorProvider.SetError(uiPlaceholderLength, String.Format("Break threshold must be less than or equal to meal length."));
                correct = false;
            }



            return correct;
        }

        /// <summary>
        /// For a new row its length is added. For an update, the stored row with the same Order is
        /// swapped out: if the 480 row is changed to 900, then 1080 - 480 + 900 = 1500. An update
        /// needs a stored row with a matching Order, because First throws when none matches.
        /// </summary>
        private int GetTotalMinutesForTheDay(List<AdvancedAutoLunchPolicyRow> pivotData)
        {
            int sum = pivotData.Sum(data => data.ShiftLengthMinutes);

            if (_update)
            {
                var listToSearch = pivotData;
                var rowForUpdate =
                    listToSearch.Where(data => data.Order == _advancedAutoLunchValues.Order).Select(data => data).First();
                sum -= rowForUpdate.ShiftLengthMinutes;
                sum += _advancedAutoLunchValues.ShiftLengthMinutes;
            }
            else
            {
                sum += _advancedAutoLunchValues.ShiftLengthMinutes;
            }

            return sum;
        }

        private void uiCancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
