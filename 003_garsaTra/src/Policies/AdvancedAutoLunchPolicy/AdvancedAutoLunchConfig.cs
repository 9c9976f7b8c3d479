/*
 * Edits the rows of one auto-lunch rule in a grid, where the rule is either a positive or a
 * negative variant and each row is stored as a set of PolicyGroupValue entities that share a
 * NamedGroup key. The host must assign Rule before the control loads. Load builds the grid columns
 * for the rule's subtype, fills the binding source through UpdatePolicyData, and snapshots the
 * rows into _stateComingIn. The add, edit and delete handlers stage changes in the single
 * _policyQueryRepo, which AdvancedAutoLunchForm also receives, and then call UpdatePolicyData to
 * save and rebind. Changed compares the current rows with the snapshot, and Saving commits the
 * repository and takes a new snapshot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using garsaTra.Common;
using Janus.Windows.GridEX;
using VTC = garsaTra.Policies.DataLayer;
using Vts = garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.EntityFramework;
using garsaTra.Logging;

namespace garsaTra.Policies.AdvancedAutoLunchPolicy
{
    public partial class AdvancedAutoLunchConfig : UserControl, IPolicyRuleConfigurationControl
    {
        /// <summary>
        /// Rule must be set before the control loads, because SetupGrid and every handler
        /// dereference _advancedAutoLunch without a null check.
        /// </summary>
        public AdvancedAutoLunchConfig()
        {
            InitializeComponent();
            
        }

        #region Variable Definations

        /// <summary>
        /// The rule being configured. Its concrete subtype (Positive or Negative) selects the extra
        /// grid columns, the row class used for editing and defaults, and which per-subtype
        /// comparison applies.
        /// </summary>
        private AdvancedAutoLunch _advancedAutoLunch;
        /// <summary>
        /// Row count from the last UpdatePolicyData. GetDefaultRow uses it to place a new row last:
        /// with 3 rows, the new row gets Order 4.
        /// </summary>
        private int _policyListLength;
        /// <summary>
        /// Shared with every AdvancedAutoLunchForm the control opens, so edits made in the dialog
        /// and here land in the same pending change set.
        /// </summary>
        private PolicyQueryRepository _policyQueryRepo = new PolicyQueryRepository();
        private BindingSource _policyDataBindingSource = new BindingSource();
        /// <summary>
        /// Baseline for Changed. It is taken at the end of SetupGrid and again after each Saving
        /// call.
        /// </summary>
        private List<VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow> _stateComingIn;

        #endregion

        #region IPolicyConfiguration Methods

        /// <summary>
        /// The setter casts directly, so assigning an IPolicyRule that is not an AdvancedAutoLunch
        /// throws InvalidCastException.
        /// </summary>
        public IPolicyRule Rule
        {
            get
            {
                Log.Information("AdvancedAutoLunch AdvancedAutoLunchConfiguration Get Rule");

                return _advancedAutoLunch;
            }
            set
            {
                Log.Information("AdvancedAutoLunch AdvancedAutoLunchConfiguration Set Rule");

                _advancedAutoLunch = (AdvancedAutoLunch)value;
            }
        }

        /// <summary>
        /// Commits pending repository changes, then re-reads the rows as the new baseline so
        /// Changed reads false until the next edit.
        /// </summary>
        public void Saving()
        {
            _policyQueryRepo.Save();

            _stateComingIn = _advancedAutoLunch.GetPolicyDataRows(_policyQueryRepo, new Guid(_advancedAutoLunch.PolicyGroupPolicyID));
        }

        /// <summary>
        /// Reports no error state, and the setter discards its value.
        /// </summary>
        public bool Error
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Recomputed on every read by querying the repository again, so each access costs a row
        /// load.
        /// </summary>
        public bool Changed
        {
            get
            {
                return CheckIfSomethingChanged();
            }
        }

        #endregion

        #region Form Events
        private void AdvancedAutoLunchConfig_Load(object sender, EventArgs e)
        {
            Settings settings = new Settings();

            SetupGrid();
        }

        /// <summary>
        /// Order matters: columns first, then handlers, then the binding source is filled, the grid
        /// is bound, and finally the baseline snapshot is taken from the state UpdatePolicyData
        /// just saved.
        /// </summary>
        private void SetupGrid()
        {
            SetupCommonGridColumns();

            // If the rule is neither subtype, only the common columns are added.
            if (_advancedAutoLunch is PositiveAdvancedAutoLunch)
            {
                SetupPositiveGridColumns();
            }
            else if (_advancedAutoLunch is NegativeAdvancedAutoLunch)
            {
                SetupNegativeGridColumns();
            }

            uiAdvancedAutoLunchGridEx.SelectionChanged += new EventHandler(uiAdvancedAutoLunchGridEx_SelectionChanged);
            uiAdvancedAutoLunchGridEx.DoubleClick += new EventHandler(uiAdvancedAutoLunchGridEx_DoubleClick);
            this.uiAdvancedAutoLunchGridEx.FormattingRow += new Janus.Windows.GridEX.RowLoadEventHandler(this.uiAdvancedAutoLunchGridEx_FormattingRow);

            UpdatePolicyData();

            //Set data binding after setting up grid, setting it before is causing the grid to act funny
            uiAdvancedAutoLunchGridEx.SetDataBinding(_policyDataBindingSource, String.Empty);

            _stateComingIn = _advancedAutoLunch.GetPolicyDataRows(_policyQueryRepo, new Guid(_advancedAutoLunch.PolicyGroupPolicyID));
        }

        /// <summary>
        /// The second argument is the cell key that uiAdvancedAutoLunchGridEx_FormattingRow reads
        /// (for example "HoursWOBreak"), so renaming a key here requires renaming it there too.
        /// </summary>
        private void SetupCommonGridColumns()
        {
            GridEx.Setup(uiAdvancedAutoLunchGridEx);
            GridEx.AddColumn(uiAdvancedAutoLunchGridEx, "Order", "Order", "Order", 40);
            GridEx.AddColumn(uiAdvancedAutoLunchGridEx, "Description", "Description", "Description");
            GridEx.AddColumn(uiAdvancedAutoLunchGridEx, "ShiftLength", "Shift Length", "ShiftLengthMinutes");
            GridEx.AddColumn(uiAdvancedAutoLunchGridEx, "HoursWOBreak", "Hours", "MinutesWOBreak");
            GridEx.AddColumn(uiAdvancedAutoLunchGridEx, "MealLength", "Meal Length", "MealLengthMinutes");
            GridEx.AddColumn(uiAdvancedAutoLunchGridEx, "MinutesToConstituteBreak", "Threshold", "MinutesToConstituteBreak");
            GridEx.AddColumn(uiAdvancedAutoLunchGridEx, "BreakType", "Break Type", "BreakType");
        }

        /// <summary>
        /// These keys are only read in FormattingRow when the rule is PositiveAdvancedAutoLunch,
        /// matching when these columns are added.
        /// </summary>
        private void SetupPositiveGridColumns()
        {
            GridEx.AddColumn(uiAdvancedAutoLunchGridEx, "BreakTakenRate", "Break Taken", "BreakTakenMealRate");
            GridEx.AddColumn(uiAdvancedAutoLunchGridEx, "BreakNotTakenRate", "Break Not Taken", "BreakNotTakenMealRate");
        }

        private void SetupNegativeGridColumns()
        {
            GridEx.AddColumn(uiAdvancedAutoLunchGridEx, "DeductTime", "Deduct Time", "DeductTime");
        }

        /// <summary>
        /// Replaces only the displayed text of each bound row. The minute columns go through
        /// DateTimeMethods.FormatTime and the enum columns through the label helpers, while the
        /// underlying values stay unchanged. Rows without a DataRow are skipped.
        /// </summary>
        private void uiAdvancedAutoLunchGridEx_FormattingRow(object sender, RowLoadEventArgs e)
        {
            if (e.Row.DataRow != null)
            {
                // The cast to int requires each minute cell to hold a boxed int; any other type
                // throws.
                e.Row.Cells["HoursWOBreak"].Text = DateTimeMethods.FormatTime((int)e.Row.Cells["HoursWOBreak"].Value);
                e.Row.Cells["ShiftLength"].Text = DateTimeMethods.FormatTime((int)e.Row.Cells["ShiftLength"].Value);
                e.Row.Cells["MealLength"].Text = DateTimeMethods.FormatTime((int)e.Row.Cells["MealLength"].Value);
                e.Row.Cells["MinutesToConstituteBreak"].Text = DateTimeMethods.FormatTime((int)e.Row.Cells["MinutesToConstituteBreak"].Value);

                MealRate mealRate;

                if (_advancedAutoLunch is PositiveAdvancedAutoLunch)
                {
                    mealRate = (MealRate)e.Row.Cells["BreakTakenRate"].Value;
                    e.Row.Cells["BreakTakenRate"].Text = GetMealRateText(mealRate);

                    mealRate = (MealRate)e.Row.Cells["BreakNotTakenRate"].Value;
                    e.Row.Cells["BreakNotTakenRate"].Text = GetMealRateText(mealRate);
                }

                BreakType breakType;

                    breakType = (BreakType)e.Row.Cells["BreakType"].Value;
                    e.Row.Cells["BreakType"].Text = GetBreakTypeText(breakType);
            }
                    
        }

        /// <summary>
        /// Any BreakType other than the two listed returns an empty string, so the cell shows
        /// blank.
        /// </summary>
        private string GetBreakTypeText(BreakType breakType)
        {
            string text = string.Empty;

            switch (breakType)
            {
                case BreakType.Uninterrupted:
                    text = "Uninterrupted";
                    break;
                case BreakType.Cumulative:
                    text = "Cumulative";
                    break;
            }

            return text;
        }

        /// <summary>
        /// Unlisted MealRate values fall through and display as an empty string.
        /// </summary>
        private string GetMealRateText(MealRate mealRate)
        {
            string text = String.Empty;

            switch (mealRate)
            {
                case MealRate.None:
                    text = "None";
                    break;
                case MealRate.Reg:
                    text = "Reg";
                    break;
                case MealRate.OT1:
                    text = "OT1";
                    break;
                case MealRate.OT2:
                    text = "OT2";
                    break;
            }

            return text;
        }

        /// <summary>
        /// The edit button and a double-click on the grid take the same path, choosing the row
        /// class that matches the rule subtype.
        /// </summary>
        private void uiEditButton_Click(object sender, EventArgs e)
        {
            if (_advancedAutoLunch is PositiveAdvancedAutoLunch)
            {
                EditRow<VTC.AdvancedAutoLunch.PositiveAdvancedAutoLunchPolicyRow>();
            }
            else if (_advancedAutoLunch is NegativeAdvancedAutoLunch)
            {
                EditRow<VTC.AdvancedAutoLunch.NegativeAdvancedAutoLunchPolicyRow>();
            }
        }

        private void uiAdvancedAutoLunchGridEx_DoubleClick(object sender, EventArgs e)
        {
            if (_advancedAutoLunch is PositiveAdvancedAutoLunch)
            {
                EditRow<VTC.AdvancedAutoLunch.PositiveAdvancedAutoLunchPolicyRow>();
            }
            else if (_advancedAutoLunch is NegativeAdvancedAutoLunch)
            {
                EditRow<VTC.AdvancedAutoLunch.NegativeAdvancedAutoLunchPolicyRow>();
            }
        }

        /// <summary>
        /// Opens the dialog on the selected row object with the editing flag set to true. After OK,
        /// the row's values are converted back to PolicyGroupValues and written onto the stored
        /// entities before the grid refreshes.
        /// </summary>
        private void EditRow<PolicyRow>() where PolicyRow : VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow, new()
        {
            if (uiAdvancedAutoLunchGridEx.GetRow() != null)
            {
                PolicyRow policyRow = uiAdvancedAutoLunchGridEx.GetRow().DataRow as PolicyRow;


                using (AdvancedAutoLunchForm form = new AdvancedAutoLunchForm(policyRow, _advancedAutoLunch, _policyQueryRepo, true))
                {
                    if (form.ShowDialog(this.ParentForm) == DialogResult.OK)
                    {
                        foreach (Vts.PolicyGroupValue pgv in policyRow.ConvertToPolicyGroupValues())
                        {
                            // Each stored value is identified by policy id, value name and the
                            // row's NamedGroup.
                            Vts.PolicyGroupValue gridPolicyGroupValue = _policyQueryRepo.GetById<Vts.PolicyGroupValue>(pgv.PolicyGroupPolicyId, pgv.Name, pgv.NamedGroup);

                            // Only values that already exist and differ are assigned. A value with
                            // no stored match is not added here.
                            if (gridPolicyGroupValue != null && gridPolicyGroupValue.Value != pgv.Value)
                            {
                                gridPolicyGroupValue.Value = pgv.Value;
                            }
                        }

                        // Saves what the loop changed and reloads the grid and the hour total.
                        UpdatePolicyData();
                    }
                }
                
            }
        }

        /// <summary>
        /// Edit and Delete need a current row, so they are enabled only while the grid reports one.
        /// </summary>
        private void uiAdvancedAutoLunchGridEx_SelectionChanged(object sender, EventArgs e)
        {
            if (uiAdvancedAutoLunchGridEx.GetRow() != null)
            {
                uiEditButton.Enabled = true;
                uiDeleteButton.Enabled = true;
            }
            else
            {
                uiEditButton.Enabled = false;
                uiDeleteButton.Enabled = false;
            }
        }


        private void ValueChanged(object sender, EventArgs e)
        {
            ValidEntries();
        }

        private void ValidEntries()
        {
        }

        #endregion

        #region Button Events

        /// <summary>
        /// Builds a default row for the rule subtype and opens the dialog with the editing flag
        /// false. On OK, every value of the row is added to the repository, then saved and reloaded
        /// by UpdatePolicyData.
        /// </summary>
        private void uiAddButton_Click(object sender, EventArgs e)
        {
            VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow policyRow = GetDefaultRow();

            using (AdvancedAutoLunchForm form = new AdvancedAutoLunchForm(policyRow,_advancedAutoLunch, _policyQueryRepo, false))
            {
                if (form.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    List<Vts.PolicyGroupValue> pgvs = policyRow.ConvertToPolicyGroupValues();

                    foreach (Vts.PolicyGroupValue pgv in pgvs)
                        _policyQueryRepo.Add<Vts.PolicyGroupValue>(pgv);

                    UpdatePolicyData();
                }
            }
        }   

        /// <summary>
        /// The fresh GUID string in NamedGroup groups the new row's values apart from every
        /// existing row. Order is count+1, and the result is null if the rule is neither subtype.
        /// </summary>
        private VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow GetDefaultRow()
        {
            VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow policyRow = null;

            if (_advancedAutoLunch is PositiveAdvancedAutoLunch)
            {
                policyRow = new VTC.AdvancedAutoLunch.PositiveAdvancedAutoLunchPolicyRow()
                {
                    PolicyGroupPolicyID = new Guid(_advancedAutoLunch.PolicyGroupPolicyID),
                    Order = (short)(_policyListLength + 1),
                    MealLengthMinutes = 0,
                    BreakNotTakenMealRate = MealRate.Reg,
                    ShiftLengthMinutes = 0,
                    MinutesWOBreak = 0,
                    Description = String.Empty,
                    NamedGroup = Guid.NewGuid().ToString()
                };
            }
            else if (_advancedAutoLunch is NegativeAdvancedAutoLunch)
            {
                policyRow = new VTC.AdvancedAutoLunch.NegativeAdvancedAutoLunchPolicyRow()
                {
                    PolicyGroupPolicyID = new Guid(_advancedAutoLunch.PolicyGroupPolicyID),
                    Order = (short)(_policyListLength + 1),
                    MealLengthMinutes = 0,
                    DeductTime = true,
                    ShiftLengthMinutes = 0,
                    MinutesWOBreak = 0,
                    Description = String.Empty,
                    NamedGroup = Guid.NewGuid().ToString()
                };
            }

            return policyRow;
        }

        /// <summary>
        /// Saves pending changes, reloads the rows into the binding source, records the count for
        /// GetDefaultRow, and totals the shift minutes for the label and the Add button.
        /// </summary>
        private void UpdatePolicyData()
        {
            _policyQueryRepo.Save();

            List<VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow> policyDataRows = _advancedAutoLunch.GetPolicyDataRows(_policyQueryRepo, new Guid(_advancedAutoLunch.PolicyGroupPolicyID));

            _policyDataBindingSource.DataSource = policyDataRows;
            _policyListLength = policyDataRows.Count;

            // Example: rows of 480 and 510 minutes give 990; 990/60 = 16.5, shown as "Shift Total:
            // 16.5/24 Hours". The "G29" format omits trailing zeros, so 1440 minutes shows as 24.
            int totalMinutes = policyDataRows.Sum(data => data.ShiftLengthMinutes);

            decimal totalHours = Math.Round((decimal)totalMinutes / 60, 1);
            uiHourCounterLabel.Text = string.Format("Shift Total: {0}/24 Hours", totalHours.ToString("G29"));
            // 1440 minutes is 24 hours. Once the rows reach it, no further row can be added until
            // one is shortened or deleted.
            if (totalMinutes >= 1440)
            {
                uiAddButton.Enabled = false;
            }
            else
            {
                uiAddButton.Enabled = true;
            }
        }

        /// <summary>
        /// Deletes every stored value belonging to the selected row, then closes the gap in Order
        /// numbers before saving and reloading.
        /// </summary>
        private void uiDeleteButton_Click(object sender, EventArgs e)
        {
            if (uiAdvancedAutoLunchGridEx.GetRow() != null)
            {
                VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow policyRow = uiAdvancedAutoLunchGridEx.GetRow().DataRow as VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow;
                // Captured before deletion so that UpdateOrderOnRows knows which later rows to
                // shift up.
                int rowDeleted = policyRow.Order;
                foreach (Vts.PolicyGroupValue pgv in policyRow.ConvertToPolicyGroupValues())
                {
                    Vts.PolicyGroupValue gridPolicyGroupValue = _policyQueryRepo.GetById<Vts.PolicyGroupValue>(pgv.PolicyGroupPolicyId, pgv.Name, pgv.NamedGroup);
                    _policyQueryRepo.Delete(gridPolicyGroupValue);
                }
                //Update the 'Order' on the other rows
                UpdateOrderOnRows(rowDeleted);

                UpdatePolicyData();

            }
        }

        /// <summary>
        /// Decrements the stored "Order" value of each row whose Order is above the deleted one.
        /// Example: deleting Order 2 of rows 1–4 turns 3 and 4 into 2 and 3, leaving row 1 alone.
        /// </summary>
        private void UpdateOrderOnRows(int RowDeleted)
        {
            List<VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow> policyDataRows = _advancedAutoLunch.GetPolicyDataRows(_policyQueryRepo, new Guid(_advancedAutoLunch.PolicyGroupPolicyID));

            foreach (VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow data in policyDataRows)
            {
                if (data.Order > RowDeleted)
                {
                    Vts.PolicyGroupValue gridPolicyGroupValue = _policyQueryRepo.GetById<Vts.PolicyGroupValue>(data.PolicyGroupPolicyID, "Order", data.NamedGroup);
                    // The Order value is stored as text, so it is parsed as a short, decremented
                    // and written back as a string.
                    short newOrder = (short)(short.Parse(gridPolicyGroupValue.Value) - 1);
                    gridPolicyGroupValue.Value = newOrder.ToString();
                }
            }
        }


        /// <summary>
        /// Check If A "Value" On the grid Policy Group Values is different from when we started
        /// </summary>
        /// <returns></returns>
        private bool CheckIfSomethingChanged()
        {
            // A row count that differs from the baseline counts as a change without comparing
            // fields.
            bool changed = false;
            List<VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow> NewState =  _advancedAutoLunch.GetPolicyDataRows(this._policyQueryRepo, new Guid(_advancedAutoLunch.PolicyGroupPolicyID));
            //Check Each value to see if it's the same. If it's NOT then return the changed flag
            if (_stateComingIn.Count == NewState.Count)
            {
                foreach (var incomingRow in _stateComingIn)
                {
                    // Rows are paired by NamedGroup rather than by position, so reordering alone
                    // still shows up through the Order comparison.
                    var outgoingRow = from row in NewState where row.NamedGroup == incomingRow.NamedGroup select row;
                    // A baseline row with no partner in the new state means a row was removed and
                    // another added with the same total count. The subtype checks add the fields
                    // that only one row class has.
                    if (outgoingRow.FirstOrDefault() == null ||
                        incomingRow.Order != outgoingRow.FirstOrDefault().Order ||
                        incomingRow.Description != outgoingRow.FirstOrDefault().Description ||
                        incomingRow.MinutesWOBreak != outgoingRow.FirstOrDefault().MinutesWOBreak ||
                        incomingRow.ShiftLengthMinutes != outgoingRow.FirstOrDefault().ShiftLengthMinutes ||
                        incomingRow.MealLengthMinutes != outgoingRow.FirstOrDefault().MealLengthMinutes ||
                        incomingRow.PolicyGroupPolicyID != outgoingRow.FirstOrDefault().PolicyGroupPolicyID ||
                        CheckIfPositiveRowChanged(incomingRow, outgoingRow.FirstOrDefault()) ||
                        CheckIfNegativeRowChanged(incomingRow, outgoingRow.FirstOrDefault()) ||
                        incomingRow.NamedGroup != outgoingRow.FirstOrDefault().NamedGroup)
                    {
                        changed = true;
                        break;
                    }

                }
            }
            //Something was deleted or added,
            else
            {
                changed = true;
            }

            return changed;
        }

        /// <summary>
        /// Compares the two meal-rate fields only when both rows are positive rows; for any other
        /// pairing it returns false, leaving the common fields to decide.
        /// </summary>
        private bool CheckIfPositiveRowChanged(VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow IncomingRow, VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow OutgoingRow)
        {
            bool changed = false;
            if (IncomingRow is VTC.AdvancedAutoLunch.PositiveAdvancedAutoLunchPolicyRow && OutgoingRow is VTC.AdvancedAutoLunch.PositiveAdvancedAutoLunchPolicyRow)
            {
                VTC.AdvancedAutoLunch.PositiveAdvancedAutoLunchPolicyRow positiveIncoming = (VTC.AdvancedAutoLunch.PositiveAdvancedAutoLunchPolicyRow)IncomingRow;
                VTC.AdvancedAutoLunch.PositiveAdvancedAutoLunchPolicyRow positiveOutgoing = (VTC.AdvancedAutoLunch.PositiveAdvancedAutoLunchPolicyRow)OutgoingRow;

                changed = positiveIncoming.BreakNotTakenMealRate != positiveOutgoing.BreakNotTakenMealRate ||
                            positiveIncoming.BreakTakenMealRate != positiveOutgoing.BreakTakenMealRate;

            }

            return changed;
        }

        /// <summary>
        /// Compares DeductTime only when both rows are negative rows; otherwise it returns false.
        /// </summary>
        private bool CheckIfNegativeRowChanged(VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow IncomingRow, VTC.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow OutgoingRow)
        {
            bool changed = false;
            if (IncomingRow is VTC.AdvancedAutoLunch.NegativeAdvancedAutoLunchPolicyRow && OutgoingRow is VTC.AdvancedAutoLunch.NegativeAdvancedAutoLunchPolicyRow)
            {
                VTC.AdvancedAutoLunch.NegativeAdvancedAutoLunchPolicyRow negativeIncoming = (VTC.AdvancedAutoLunch.NegativeAdvancedAutoLunchPolicyRow)IncomingRow;
                VTC.AdvancedAutoLunch.NegativeAdvancedAutoLunchPolicyRow negativeOutgoing = (VTC.AdvancedAutoLunch.NegativeAdvancedAutoLunchPolicyRow)OutgoingRow;

                changed = negativeIncoming.DeductTime != negativeOutgoing.DeductTime;

            }

            return changed;
        }
        #endregion

        /// <summary>
        /// Explicit interface implementation that forwards to UserControl.Enabled, so the host's
        /// enable and disable calls act on the whole control and its child controls.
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
    }
}
