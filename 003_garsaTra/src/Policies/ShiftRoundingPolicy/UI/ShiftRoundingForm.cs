/*
 * Edits one named group of shift rounding settings, kept as name/value rows in a shared
 * PolicyValueDataTable. The constructor takes the table, the group name (empty for a new group)
 * and the policy group policy ID. Load copies the stored rows into the check boxes and time
 * pickers. OK first checks the name and the time ranges, then writes each setting back as a row
 * and renames the group's rows if the name changed. Every read and write finds rows with a Select
 * filter on NamedGroup and Name, and the caller can compare NamedGroup with NewNamedGroup
 * afterwards.
 */
namespace garsaTra.Policies.ShiftRoundingPolicy.UI
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using garsaTra.DataLayer.Policies;

    public partial class ShiftRoundingForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The caller's table itself; every Set call edits it in place, so changes reach the caller
        /// even if the dialog is then cancelled after a failed OK.
        /// </summary>
        private dsPoliciesAndGroups.PolicyValueDataTable _shift;
        /// <summary>
        /// Name of the group when the form opened, empty for a new group; it never changes here, so
        /// NamedGroup keeps reporting the old name after a rename.
        /// </summary>
        private string _namedGroup = string.Empty;
        /// <summary>
        /// Used only as the first value of rows that SetValueByName has to add.
        /// </summary>
        private string _policyGroupPolicyID = string.Empty;

        public ShiftRoundingForm(string policyGroupPolicyID, string shiftName, dsPoliciesAndGroups.PolicyValueDataTable shift)
        {
            this.InitializeComponent();
            this._shift = shift;
            this._namedGroup = shiftName;
            this._policyGroupPolicyID = policyGroupPolicyID;
            this.Icon = garsaTra.Resources.Resource.GetIcon(garsaTra.Resources.Icons.Icon.ClockIn);
            // A new group gets both check boxes checked, which fires their CheckedChanged handlers
            // and enables the designer-disabled pickers; its times stay at the designer values
            // 07:00–08:00 → 08:00 and 17:00–18:00 → 17:00.
            if (this._namedGroup.Length > 0)
            {
                this.Text = string.Format("{0} - Shift Rounding", this._namedGroup);
                this.txtShiftName.Text = this._namedGroup;
            }
            else
            {
                this.chkAdjustEndTimes.Checked = true;
                this.chkAdjustStartTimes.Checked = true;
            }
        }

        #region Properties
        /// <summary>
        /// Gets the named group that this policy was bound to before the user edited it with this form.
        /// </summary>
        /// <value>The named group.</value>
        public string NamedGroup
        {
            get { return this._namedGroup; }
        }

        /// <summary>
        /// Gets the new named group name. This is the new value the user entered using this form.
        /// </summary>
        /// <value>The new named group.</value>
        public string NewNamedGroup
        {
            get { return this.txtShiftName.Text.Trim(); }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles the Load event of the ShiftRounding control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ShiftRounding_Load(object sender, EventArgs e)
        {
            // if we're entering an existing group, load the form with its stored values
            if (this._namedGroup.Length > 0)
            {
                // A missing or unreadable row falls back to the hour given here, so a group with
                // no "End Begin" row shows 05:00.
                this.chkAdjustStartTimes.Checked = this.GetBoolValueByName("Adjust Start Time");
                this.jccStartBegin.Value = this.GetDateValueByName("Start Begin", 7, 0);
                this.jccStartEnd.Value = this.GetDateValueByName("Start End", 8, 0);
                this.jccShiftStart.Value = this.GetDateValueByName("Shift Start Time", 8, 0);
                this.chkAdjustEndTimes.Checked = this.GetBoolValueByName("Adjust End Time");
                this.jccEndBegin.Value = this.GetDateValueByName("End Begin", 5, 0);
                this.jccEndEnd.Value = this.GetDateValueByName("End End", 6, 0);
                this.jccShiftEnd.Value = this.GetDateValueByName("Shift End Time", 6, 0);
            }
        }

        /// <summary>
        /// Returns the Value of the first row matching this group and the setting name, or "" when
        /// there is none; quotes in the group name are doubled so the filter expression stays
        /// valid, while the setting names are constants without quotes.
        /// </summary>
        private string GetValueByName(string name)
        {
            string value = "";
            DataRow[] found = this._shift.Select(string.Format("NamedGroup='{0}' AND Name='{1}'", this._namedGroup.Replace("'", "''"), name));
            if (found.Length > 0)
            {
                value = found[0]["Value"].ToString();
            }
            return value;
        }

        /// <summary>
        /// Yields false for a missing row or any text that is not "True" or "False", which are the
        /// strings btnOK_Click stores.
        /// </summary>
        private bool GetBoolValueByName(string name)
        {
            bool value = false;
            bool.TryParse(this.GetValueByName(name), out value);
            return value;
        }

        /// <summary>
        /// The fallback sits on 0001-01-01 at the given time; a stored "HH:mm" value such as
        /// "07:30" parses to today's date at 07:30.
        /// </summary>
        private DateTime GetDateValueByName(string name, int hours, int minutes)
        {
            DateTime value = new DateTime().AddHours(hours).AddMinutes(minutes);
            DateTime parsed;
            if (DateTime.TryParse(this.GetValueByName(name), out parsed))
            {
                value = parsed;
            }
            return value;
        }
        /// <summary>
        /// Overwrites the first matching row, otherwise adds one. For a new group _namedGroup is
        /// empty, so no row is ever found and each setting adds a row carrying the trimmed text box
        /// name instead.
        /// </summary>
        private void SetValueByName(string name, string value)
        {
            DataRow[] found = this._shift.Select(string.Format("NamedGroup='{0}' AND Name='{1}'", this._namedGroup.Replace("'", "''"), name));
            if (found.Length > 0)
            {
                found[0]["Value"] = value;
            }
            else
            {
                this._shift.AddPolicyValueRow(this._policyGroupPolicyID, string.Empty, string.Empty, this._namedGroup.Length == 0 ? this.txtShiftName.Text.Trim() : this._namedGroup, name, value, true, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Moves every row of the original group to newName; the filter uses _namedGroup, not the
        /// name argument.
        /// </summary>
        private void SetNewNamedGroup(string name, string newName)
        {
            DataRow[] found = this._shift.Select(string.Format("NamedGroup='{0}'", this._namedGroup.Replace("'", "''")));
            foreach (DataRow policyValueRow in found)
            {
                policyValueRow["NamedGroup"] = newName;
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the chkAdjustStartTimes control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void chkAdjustStartTimes_CheckedChanged(object sender, EventArgs e)
        {
            // Each label and picker of the start panel follows its check box, so unchecking greys
            // out the whole range.
            this.lblBeginBetween.Enabled = this.chkAdjustStartTimes.Checked;
            this.jccStartBegin.Enabled = this.chkAdjustStartTimes.Checked;
            this.lblBeginAnd.Enabled = this.chkAdjustStartTimes.Checked;
            this.jccStartEnd.Enabled = this.chkAdjustStartTimes.Checked;
            this.lblBeginRoundTo.Enabled = this.chkAdjustStartTimes.Checked;
            this.jccShiftStart.Enabled = this.chkAdjustStartTimes.Checked;
        }

        /// <summary>
        /// Handles the CheckedChanged event of the chkAdjustEndTimes control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void chkAdjustEndTimes_CheckedChanged(object sender, EventArgs e)
        {
            this.lblEndBetween.Enabled = this.chkAdjustEndTimes.Checked;
            this.jccEndBegin.Enabled = this.chkAdjustEndTimes.Checked;
            this.lblEndAnd.Enabled = this.chkAdjustEndTimes.Checked;
            this.jccEndEnd.Enabled = this.chkAdjustEndTimes.Checked;
            this.lblEndRoundTo.Enabled = this.chkAdjustEndTimes.Checked;
            this.jccShiftEnd.Enabled = this.chkAdjustEndTimes.Checked;
        }

        /// <summary>
        /// Handles the Click event of the btnOK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // With &&, ValidTimes and its error icons run only once the name passes. Values are
            // stored as "True"/"False" and 24-hour "HH:mm", which the Get helpers read back.
            // Writing before the rename matters: rows are found under the old name, then the
            // rename moves them all together.
            if (this.ValidNamedGroup() && this.ValidTimes())
            {
                this.SetValueByName("Adjust Start Time", this.chkAdjustStartTimes.Checked.ToString());
                this.SetValueByName("Start Begin", this.jccStartBegin.Value.ToString("HH:mm"));
                this.SetValueByName("Start End", this.jccStartEnd.Value.ToString("HH:mm"));
                this.SetValueByName("Shift Start Time", this.jccShiftStart.Value.ToString("HH:mm"));
                this.SetValueByName("Adjust End Time", this.chkAdjustEndTimes.Checked.ToString());
                this.SetValueByName("End Begin", this.jccEndBegin.Value.ToString("HH:mm"));
                this.SetValueByName("End End", this.jccEndEnd.Value.ToString("HH:mm"));
                this.SetValueByName("Shift End Time", this.jccShiftEnd.Value.ToString("HH:mm"));

                // The comparison ignores case, so changing "Day" to "DAY" leaves the rows'
                // NamedGroup unchanged.
                if (this._namedGroup.ToUpper() != this.txtShiftName.Text.Trim().ToUpper())
                {
                    this.SetNewNamedGroup(this._namedGroup, this.txtShiftName.Text.Trim());
                }
                // btnOK has no DialogResult of its own, so the dialog closes only here and stays
                // open when validation fails.
                this.DialogResult = DialogResult.OK;
            }
        }
        #endregion

        #region Verification Methods
        /// <summary>
        /// All three checks always run so every bad picker gets its own icon, and each passing
        /// check clears its icon with an empty string. A range is checked only when its check box
        /// is on, and &lt; lets equal times pass, e.g. 08:00 to 08:00.
        /// </summary>
        private bool ValidTimes()
        {
            bool valid = true;

            if (this.chkAdjustStartTimes.Checked && this.jccStartEnd.Value < this.jccStartBegin.Value)
            {
                this.errorProvider1.SetError(this.jccStartEnd, "Please make sure the end time is later than the start time.");
                valid = false;
            }
            else
            {
                this.errorProvider1.SetError(this.jccStartEnd, string.Empty);
            }

            if (this.chkAdjustEndTimes.Checked && this.jccEndEnd.Value < this.jccEndBegin.Value)
            {
                this.errorProvider1.SetError(this.jccEndEnd, "Please make sure the end time is later than the start time.");
                valid = false;
            }
            else
            {
                this.errorProvider1.SetError(this.jccEndEnd, string.Empty);
            }

            // The shift end must not precede the shift start only when both panels are enabled.
            if (this.chkAdjustStartTimes.Checked && this.chkAdjustEndTimes.Checked && this.jccShiftEnd.Value < this.jccShiftStart.Value)
            {
                this.errorProvider1.SetError(this.jccShiftEnd, "Please make sure the shift end time is later than the shift start time.");
                valid = false;
            }
            else
            {
                this.errorProvider1.SetError(this.jccShiftEnd, string.Empty);
            }

            return valid;
        }

        /// <summary>
        /// Passes when the trimmed name is non-empty and either matches the form's own group
        /// ignoring case or is not used by any row in the table; otherwise an error balloon is
        /// shown on the text box.
        /// </summary>
        private bool ValidNamedGroup()
        {
            bool valid = false;

            if (this.txtShiftName.Text.Trim().Length > 0)
            {
                if (this.txtShiftName.Text.Trim().ToUpper() != this._namedGroup.ToUpper())
                {
                    if (this._shift.Select(string.Format("NamedGroup='{0}'", this.txtShiftName.Text.Trim().Replace("'", "''"))).Length > 0)
                    {
                        this.SetToolTip(this.txtShiftName, ToolTipIcon.Error, "Shift Name", "This shift name already exists.");
                    }
                    else
                    {
                        valid = true;
                    }
                }
                else
                {
                    valid = true;
                }
            }
            else
            {
                this.SetToolTip(this.txtShiftName, ToolTipIcon.Error, "Shift Name", "Please enter a shift name.");
            }

            // A valid name replaces any earlier error balloon with an empty one and resets the
            // icon to Info.
            if (valid)
            {
                this.SetToolTip(this.txtShiftName, ToolTipIcon.Info, string.Empty, string.Empty);
            }

            return valid;
        }

        /// <summary>
        /// Shows a balloon on owner with the given icon and title; toolTip1 is shared, so each call
        /// replaces the previous balloon's settings.
        /// </summary>
        private void SetToolTip(IWin32Window owner, ToolTipIcon icon, string title, string message)
        {
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ToolTipIcon = icon;
            this.toolTip1.ToolTipTitle = title;
            // sending a message of "" first and then the actual message fixes an
            // issue where a tooltip doesn't show up again.
            this.toolTip1.Show("", owner);
            this.toolTip1.Show(message, owner);
        }
        #endregion
    }
}
