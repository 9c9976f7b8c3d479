/*
 * A WinForms user control that edits a shift rounding rule. On Load, PivotDT turns the rule's flat
 * name/value rows into _dt, which holds up to one Start row and one End row per named group, and
 * binds the grid to that table's view. Add and Edit open ShiftRoundingForm on the rule's Values
 * table, then UpdateDT rebuilds the pivot rows for the group the form returns. Delete removes a
 * group's rows from both tables. Rule must be assigned before Load, because PivotDT and every
 * button handler read _shift.
 */
using System;
using System.Windows.Forms;
using garsaTra.Common;
using garsaTra.DataLayer.Policies;
using Janus.Windows.GridEX;

namespace garsaTra.Policies.ShiftRoundingPolicy.UI
{
    public partial class ShiftRoundingConfiguration : UserControl, IPolicyRuleConfigurationControl
    {
        /// <summary>
        /// Set only through Rule; it stays null until then.
        /// </summary>
        private ShiftRounding _shift = null;      
        /// <summary>
        /// Pivot table bound to the grid and disposed in Dispose; columns NamedGroup, Name ("Start"
        /// or "End"), Begin, End and Time.
        /// </summary>
        private garsaTra.DataLayer.Policies.dsPoliciesAndGroups.ShiftRoundingDataTable _dt = new garsaTra.DataLayer.Policies.dsPoliciesAndGroups.ShiftRoundingDataTable();
        
        /// <summary>
        /// Columns are built here, but data is bound only in Load, after Rule has been assigned.
        /// </summary>
        public ShiftRoundingConfiguration()
        {
            InitializeComponent();
            SetupGrid();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Passes the control's new enabled state on to the grid through the GridEx helper.
            GridEx.Enabled(grdShift, this.Enabled);
        }

        /// <summary>
        /// AddColumns reads the array in triples of key, caption and source member, so "Name" gets
        /// an empty caption.
        /// </summary>
        private void SetupGrid()
        {
            //setup grid properties
            garsaTra.Common.GridEx.Setup(grdShift);

            //pass column names, caption, source column names, and type
            garsaTra.Common.GridEx.AddColumns(grdShift, new string[] { "NamedGroup", "Named Group", "NamedGroup",  "Name", string.Empty,  "Name",
                "Begin", "From", "Begin",  "End", "To", "End",  "Time", "Rounds To", "Time"});            

            // Each shift then shows as an expandable group header with its Start and End rows
            // beneath it.
            garsaTra.Common.GridEx.GroupByColumn(grdShift, "NamedGroup");

            grdShift.RootTable.Columns["Begin"].FormatString = DateTimeMethods.GetShortTimePattern;
            grdShift.RootTable.Columns["End"].FormatString = DateTimeMethods.GetShortTimePattern;
            grdShift.RootTable.Columns["Time"].FormatString = DateTimeMethods.GetShortTimePattern;
            grdShift.RootTable.ExpandableGroups = Janus.Windows.GridEX.InheritableBoolean.True;
            // Built-in sorting is off; row order comes from the Time sort that PivotDT sets on
            // _dt's view.
            grdShift.AutomaticSort = false;

            grdShift.SelectionChanged += new EventHandler(grdShift_SelectionChanged);
            grdShift.RowDoubleClick += new RowActionEventHandler(grdShift_RowDoubleClick);
          
        }

        /// <summary>
        /// Acts only when Edit is enabled, i.e. when a data row or group header is current.
        /// </summary>
        void grdShift_RowDoubleClick(object sender, RowActionEventArgs e)
        {
            if (btnEdit.Enabled)
            {
                btnEdit_Click(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Edit and Delete are enabled only when the current row is a data row or a group header;
        /// with no current row both are disabled.
        /// </summary>
        void grdShift_SelectionChanged(object sender, EventArgs e)
        {
            bool setBoth = false;
            if (grdShift.GetRow() != null)
            {
                if (grdShift.GetRow().DataRow != null || grdShift.GetRow().RowType == RowType.GroupHeader)
                {
                    setBoth = true;
                }
            }

            btnEdit.Enabled = setBoth;
            
            // Delete stays off while only one shift is shown, to keep at least one shift.
            if (ShiftCount() <= 1)
            {
                btnDelete.Enabled = false;            
                return;
            }

            btnDelete.Enabled = setBoth;
        }

        #region IPolicyRuleConfigurationControl Members

        /// <summary>
        /// The setter casts, so a value that is not a ShiftRounding throws InvalidCastException.
        /// </summary>
        public IPolicyRule Rule
        {
            get
            {
                return _shift;
            }
            set
            {
                _shift = (ShiftRounding)value;
            }
        }

        /// <summary>
        /// Always reports no error; assignments are ignored.
        /// </summary>
        public bool Error
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Marks each Unchanged pivot row as Added, so a later save treats every remaining row as
        /// an insert. The state check is needed because SetAdded throws on rows that are not
        /// Unchanged.
        /// </summary>
        public void Saving()
        {      
            foreach (System.Data.DataRow dr in _dt)
            {                               
                if (dr.RowState == System.Data.DataRowState.Unchanged)
                {
                    dr.SetAdded();
                }
            }
        }

        #endregion

        void ShiftRoundingConfiguration_Load(object sender, EventArgs e)
        {            
            // _dt must be filled before binding, so the grid first shows the complete pivot.
            PivotDT();
            grdShift.SetDataBinding(_dt.DefaultView, string.Empty);
        }

        /// <summary>
        /// Sorting by NamedGroup keeps each group's rows together, so a change of name marks a new
        /// group; values in groups A, A, B, B give one call for A, then one for B.
        /// </summary>
        private void PivotDT()
        {            
            // This changes the sort of the rule's shared Values view, not a copy.
            _shift.Values.DefaultView.Sort = "NamedGroup";
            string ng = string.Empty;
            foreach (System.Data.DataRowView v in _shift.Values.DefaultView)
            {
                garsaTra.DataLayer.Policies.dsPoliciesAndGroups.PolicyValueRow dr = (dsPoliciesAndGroups.PolicyValueRow)v.Row;
                if (dr.NamedGroup != ng)
                {
                    ng = dr.NamedGroup;
                    string namedGroup = dr.NamedGroup;
                    SiftRoundingFromPolicyValues(namedGroup);
                }
            }
            _dt.DefaultView.Sort = "Time";
            // Turns rows added for loaded shifts into Unchanged, so they do not count as edits;
            // rows deleted for disabled halves leave the table.
            _dt.AcceptChanges();
        }

        /// <summary>
        /// Looks up the start settings and then the end settings for one group. Settings not found
        /// keep their defaults: enabled true and DateTime(0) for the times. The end half reuses the
        /// same locals, so an end setting that is not found keeps the value its start half just
        /// read.
        /// </summary>
        private void SiftRoundingFromPolicyValues(string namedGroup)
        {
            DateTime startBegin = new DateTime(0);
            DateTime startEnd = new DateTime(0);
            DateTime startTime = new DateTime(0);
            bool startEnabled = true;
            System.Data.DataRow[] results = null;
            dsPoliciesAndGroups.ShiftRoundingRow newRow = null;

            // Doubles single quotes for the Select filter syntax, e.g. O'Neil becomes O''Neil.
            string ng = namedGroup.Replace("'", "''");

            //start
            results = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='Adjust Start Time'", ng));
            if (results.Length > 0)
            {
                startEnabled = System.Convert.ToBoolean(results[0]["Value"]);
            }
            results = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='Start Begin'", ng));
            if (results.Length > 0)
            {
                startBegin = System.Convert.ToDateTime(results[0]["Value"]);
            }
            results = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='Start End'", ng));
            if (results.Length > 0)
            {
                startEnd = System.Convert.ToDateTime(results[0]["Value"]);
            }
            results = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='Shift Start Time'", ng));
            if (results.Length > 0)
            {
                startTime = System.Convert.ToDateTime(results[0]["Value"]);
            }

            // A Start row that already exists, for example one just renamed by UpdateDT, is
            // updated in place rather than added a second time.
            results = _dt.Select(string.Format("NamedGroup='{0}' AND Name = 'Start'", ng));
            if (results.Length > 0)
            {
                newRow = (dsPoliciesAndGroups.ShiftRoundingRow)results[0];
                newRow["Begin"] = startBegin;
                newRow["End"] = startEnd;
                newRow["Time"] = startTime;                
            }
            else
            {
                newRow = _dt.AddShiftRoundingRow(_shift.PolicyGroupPolicyID, namedGroup, "Start", startBegin, startEnd, startTime);
            }
            // A disabled half is deleted from the pivot; Delete removes an Added row at once and
            // marks an existing row Deleted until AcceptChanges.
            if (!startEnabled)
            {
                //if not enabled, remove it from the dataset so it doesnt save
                newRow.Delete();                
            }

            //end
            results = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='Adjust End Time'", ng));
            if (results.Length > 0)
            {
                startEnabled = System.Convert.ToBoolean(results[0]["Value"]);
            }
            results = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='End Begin'", ng));
            if (results.Length > 0)
            {
                startBegin = System.Convert.ToDateTime(results[0]["Value"]);
            }
            results = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='End End'", ng));
            if (results.Length > 0)
            {
                startEnd = System.Convert.ToDateTime(results[0]["Value"]);
            }
            results = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='Shift End Time'", ng));
            if (results.Length > 0)
            {
                startTime = System.Convert.ToDateTime(results[0]["Value"]);
            }

            results = _dt.Select(string.Format("NamedGroup='{0}' AND Name='End'", ng));
            if (results.Length > 0)
            {
                newRow = (dsPoliciesAndGroups.ShiftRoundingRow)results[0];
                newRow["Begin"] = startBegin;
                newRow["End"] = startEnd;
                newRow["Time"] = startTime;                
            }
            else
            {
                newRow = _dt.AddShiftRoundingRow(_shift.PolicyGroupPolicyID, namedGroup, "End", startBegin, startEnd, startTime);
            }
            if (!startEnabled)
            {
                //if not enabled, remove it from the dataset so it doesnt save
                newRow.Delete();                
            }
        }

        /// <summary>
        /// An empty group name asks the form for a new shift; on OK the pivot is rebuilt for the
        /// group the form reports.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            using (ShiftRoundingForm frmShiftRnd = new ShiftRoundingForm(_shift.PolicyGroupPolicyID, string.Empty, _shift.Values))
            {                
                if (frmShiftRnd.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                   UpdateDT(frmShiftRnd.NamedGroup, frmShiftRnd.NewNamedGroup);
                }
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            string currentNamedGroup = GetCurrentNamedGroup();
            using (ShiftRoundingForm frmShiftRnd = new ShiftRoundingForm(_shift.PolicyGroupPolicyID, currentNamedGroup, _shift.Values))
            {                
                if (frmShiftRnd.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    UpdateDT(frmShiftRnd.NamedGroup, frmShiftRnd.NewNamedGroup);
                }
            }
        }

        /// <summary>
        /// Renames the pivot rows of oldNamedGroup, then reloads their times from Values under the
        /// new name. Editing "Day" into "Morning" renames both "Day" rows and refreshes them. If no
        /// row matches, as with a new shift, SiftRoundingFromPolicyValues adds the rows.
        /// </summary>
        private void UpdateDT(string oldNamedGroup, string newNamedGroup)
        {
            // oldNamedGroup must not be null here, since Replace is called on it.
            System.Data.DataRow[] results = _dt.Select(string.Format("NamedGroup = '{0}'", oldNamedGroup.Replace("'", "''")));
            if (results.Length > 0)
            {
                //replace grouped values
                foreach(System.Data.DataRow dr in results)
                {
                    dr["NamedGroup"] = newNamedGroup;
                }
                SiftRoundingFromPolicyValues(newNamedGroup);
            }
            else
            {
                SiftRoundingFromPolicyValues(newNamedGroup);
            }
            // Leaves every pivot row Unchanged, so Saving can mark them all as Added.
            _dt.AcceptChanges();
        }

        /// <summary>
        /// Expects a current row. A group header yields its GroupValue; any other row must wrap a
        /// DataRowView of a ShiftRoundingRow.
        /// </summary>
        private string GetCurrentNamedGroup()
        {
            string namedGroup = string.Empty;
            if (grdShift.GetRow().RowType == RowType.GroupHeader)
            {
                namedGroup = grdShift.GetRow().GroupValue.ToString();
            }
            else
            {
                namedGroup = ((dsPoliciesAndGroups.ShiftRoundingRow)((System.Data.DataRowView)grdShift.GetRow().DataRow).Row).NamedGroup;
            }
            return namedGroup;
        }

        /// <summary>
        /// Counts distinct NamedGroup values in the default view, which leaves out rows marked
        /// Deleted.
        /// </summary>
        private int ShiftCount()
        {
            return _dt.DefaultView.ToTable(true, "NamedGroup").Rows.Count;
        }

        /// <summary>
        /// Removes the chosen shift from the pivot and from the rule's Values. No AcceptChanges
        /// follows, so the Values deletions stay pending and Changed reports true.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            string currentNamedGroup = GetCurrentNamedGroup();
            // This repeats the one-shift rule from grdShift_SelectionChanged, because the button can
            // be clicked before the selection handler has updated it.
            if (ShiftCount() <= 1)
            {
                MessageBox.Show(this.ParentForm, "Unable to delete this shift.\r\nYou must have at least one shift defined.", "Shift Rounding", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (MessageBox.Show(this.ParentForm, string.Format("Are you sure you want to delete this shift?\r\n\r\n{0}", currentNamedGroup), "Shift Rounding", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                System.Data.DataRow[] results;

                //remove row(s) from pivot table
                results = _dt.Select(string.Format("NamedGroup = '{0}'", currentNamedGroup.Replace("'", "''")));
                foreach (System.Data.DataRow dr in results)
                {
                    dr.Delete();
                }

                //remove associated PolicyValues
                results = _shift.Values.Select(string.Format("NamedGroup = '{0}'", currentNamedGroup.Replace("'", "''")));
                foreach (System.Data.DataRow dr in results)
                {
                    dr.Delete();
                }

                //manual force
                grdShift_SelectionChanged(sender, e);
            }
        }

        #region IPolicyRule Members

        /// <summary>
        /// Maps onto Control.Enabled, so setting it also runs OnEnabledChanged and updates the
        /// grid.
        /// </summary>
        bool IPolicyRuleConfigurationControl.Enabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }

        /// <summary>
        /// Tracks only the rule's Values table; edits made only to _dt do not count.
        /// </summary>
        public bool Changed
        {
            get
            {
                return _shift.Values.GetChanges() != null;
            }
        }

        #endregion


    }
}
