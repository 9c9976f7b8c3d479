/*
 * Edits a shift rounding rule as a grid of shifts, where each shift is a named group with a Start
 * row and an End row. The rule's Values table stores name/value pairs per named group. On Load,
 * PivotDT turns those pairs into rows of the local ShiftRounding table _dt, which is what the grid
 * shows. Add and Edit hand the same Values table to ShiftRoundingForm; on OK, UpdateDT renames and
 * re-pivots the affected group. Delete removes a group from both tables. Rule must be set before
 * the control loads, because loading, Changed and every button read it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.Common;
using garsaTra.Policies.DataLayer;
using garsaTra.DataLayer.Policies.dsPoliciesAndGroupsTableAdapters;
using garsaTra.Policies.ShiftRoundingPolicy;
using ShiftRounding = garsaTra.Policies.ShiftRoundingPolicy.ShiftRounding;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.ShiftRondingPolicy.UI
{
    public class ShiftRoundingConfiguration : UserControl, IPolicyRuleConfigurationControl
    {
        /// <summary>
        /// The rule being edited. Its Values table is handed to ShiftRoundingForm and pruned by
        /// Delete, and Changed checks that table for pending changes.
        /// </summary>
        private ShiftRounding _shift;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlGrid;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDelete;
        private Janus.Windows.GridEX.GridEX grdShift;
        /// <summary>
        /// A display-only pivot of _shift.Values, created and disposed by this control. Its rows
        /// are added and never accepted, so Delete detaches a row outright instead of leaving it
        /// marked deleted.
        /// </summary>
        private dsPoliciesAndGroups.ShiftRoundingDataTable _dt = new dsPoliciesAndGroups.ShiftRoundingDataTable();

        public ShiftRoundingConfiguration()
        {
            InitializeComponent();

            SetupGrid();
        }

        /// <summary>
        /// Passes the enabled state on to the grid through the GridEx helper. A host that sets
        /// IPolicyRuleConfigurationControl.Enabled also ends up here, because that setter writes
        /// base.Enabled.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            GridEx.Enabled(grdShift, this.Enabled);
        }

        private void SetupGrid()
        {
            GridEx.Setup(grdShift);

            GridEx.AddColumns(grdShift, "NamedGroup", "Named Group", "NamedGroup", "Name", string.Empty, "Name", "Begin", "From", "Begin", "End", "To", "End", "Time", "Rounds To", "Time");
            // Grouping by NamedGroup makes each shift an expandable group. Its header row can be
            // selected for Edit and Delete, just like its Start and End rows.
            GridEx.GroupByColumn(grdShift, "NamedGroup");
            grdShift.RootTable.Columns["Begin"].FormatString = DateTimeMethods.GetShortTimePattern;
            grdShift.RootTable.Columns["End"].FormatString = DateTimeMethods.GetShortTimePattern;
            grdShift.RootTable.Columns["Time"].FormatString = DateTimeMethods.GetShortTimePattern;

            grdShift.RootTable.ExpandableGroups = Janus.Windows.GridEX.InheritableBoolean.True;
            // With automatic sorting off, row order follows _dt.DefaultView, which PivotDT sorts
            // by Time.
            grdShift.AutomaticSort = false;

            grdShift.SelectionChanged += new EventHandler(grdShift_SelectionChanged);
            grdShift.RowDoubleClick += new Janus.Windows.GridEX.RowActionEventHandler(grdShift_RowDoubleClick);
        }

        /// <summary>
        /// Double-click goes through Edit only when the Edit button is enabled, so it obeys the
        /// same selection check as the button.
        /// </summary>
        private void grdShift_RowDoubleClick(object sender, Janus.Windows.GridEX.RowActionEventArgs e)
        {
            if (btnEdit.Enabled)
            {
                btnEdit_Click(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Edit is allowed on a data row or a group header, because GetCurrentNamedGroup can read
        /// the shift name from either. No row, or any other row type, turns both Edit and Delete
        /// off.
        /// </summary>
        private void grdShift_SelectionChanged(object sender, EventArgs e)
        {
            bool enabled = false;

            if (grdShift.GetRow() != null
                && (grdShift.GetRow().DataRow != null || grdShift.GetRow().RowType == Janus.Windows.GridEX.RowType.GroupHeaderRow))
            {
                enabled = true;
            }

            btnEdit.Enabled = enabled;

            // Delete stays off while only one shift is shown, to keep at least one shift.
            if (ShiftCount() <= 1)
            {
                btnDelete.Enabled = false;
            }
            else
            {
                btnDelete.Enabled = enabled;
            }
        }

        #region IPolicyRuleConfigurationControl Members

        public IPolicyRule Rule
        {
            get { return _shift; }
            // The cast throws InvalidCastException if the host passes a rule that is not a
            // ShiftRounding.
            set { _shift = (ShiftRounding)value; }
        }

        public bool Error
        {
            // No error state is reported: assignments to Error are ignored and Saving does
            // nothing, while edits reach _shift.Values through the dialog and through Delete.
            get { return false; }
            set { }
        }

        public void Saving() { }

        public bool Changed
        {
            // GetChanges returns null when Values has no added, modified or deleted rows since its
            // last accept. Any row the dialog changes, or any row Delete removes, therefore makes
            // this true.
            get { return _shift.Values.GetChanges() != null; }
        }

        bool IPolicyRuleConfigurationControl.Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        #endregion

        /// <summary>
        /// The pivot runs before binding, so the grid's first view already holds one row per
        /// enabled Start or End part.
        /// </summary>
        private void ShiftRoundingConfiguration_Load(object sender, EventArgs e)
        {
            PivotDT();
            grdShift.SetDataBinding(_dt.DefaultView, "");
        }

        /// <summary>
        /// Sorting the Values view by NamedGroup puts rows of one group next to each other, so
        /// comparing each name with the previous one calls the pivot once per group. For example,
        /// rows A, A, A, B, B give two calls. The sort stays set on the rule's own Values view
        /// afterwards.
        /// </summary>
        private void PivotDT()
        {
            _shift.Values.DefaultView.Sort = "NamedGroup";
            string oldNamedGroup = string.Empty;

            foreach (DataRowView drv in _shift.Values.DefaultView)
            {
                dsPoliciesAndGroups.PolicyValueRow pvr = (dsPoliciesAndGroups.PolicyValueRow)drv.Row;

                if (pvr.NamedGroup != oldNamedGroup)
                {
                    oldNamedGroup = pvr.NamedGroup;
                    SiftRoundingFromPolicyValues(pvr.NamedGroup);
                }
            }

            _dt.DefaultView.Sort = "Time";
        }

        /// <summary>
        /// Builds or refreshes the Start and End rows for one named group. Each part reads an
        /// enabled flag and three times from Values with DataTable.Select; a missing entry keeps
        /// its default, which is true for the flag and DateTime with zero ticks for a time. An
        /// existing _dt row for the part is updated in place, otherwise one is added, so running
        /// this again after an edit does not duplicate rows.
        /// </summary>
        private void SiftRoundingFromPolicyValues(string namedGroup)
        {
            DateTime Begin = new DateTime(0);
            DateTime End = new DateTime(0);
            DateTime Time = new DateTime(0);
            bool Enabled = true;

            DataRow[] rows = null;
            dsPoliciesAndGroups.ShiftRoundingRow sr = null;

            // Single quotes are doubled for the Select filter literal, so Night's becomes
            // Night''s. Without this, a name containing a quote would break the expression.
            string ns = namedGroup.Replace("'", "''");

            #region Start
            rows = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='Adjust Start Time'", ns));
            if (rows.Length > 0)
                Enabled = Convert.ToBoolean(rows[0]["Value"]);

            rows = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='Start Begin'", ns));
            if (rows.Length > 0)
                Begin = Convert.ToDateTime(rows[0]["Value"]);

            rows = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='Start End'", ns));
            if (rows.Length > 0)
                End = Convert.ToDateTime(rows[0]["Value"]);

            rows = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='Shift Start Time'", ns));
            if (rows.Length > 0)
                Time = Convert.ToDateTime(rows[0]["Value"]);

            rows = _dt.Select(string.Format("NamedGroup='{0}' AND Name='Start'", ns));
            if (rows.Length > 0)
            {
                sr = (dsPoliciesAndGroups.ShiftRoundingRow)rows[0];
                sr["Begin"] = Begin;
                sr["End"] = End;
                sr["Time"] = Time;
            }
            else
            {
                sr = _dt.AddShiftRoundingRow(_shift.PolicyGroupPolicyID, namedGroup, "Start", Begin, End, Time);
            }

            // A disabled part is detached from _dt, so the grid shows only the parts whose flag is
            // true.
            if (Enabled == false)
                sr.Delete();
            #endregion

            #region End
            rows = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='Adjust End Time'", ns));
            if (rows.Length > 0)
                Enabled = Convert.ToBoolean(rows[0]["Value"]);

            rows = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='End Begin'", ns));
            if (rows.Length > 0)
                Begin = Convert.ToDateTime(rows[0]["Value"]);

            rows = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='End End'", ns));
            if (rows.Length > 0)
                End = Convert.ToDateTime(rows[0]["Value"]);

            rows = _shift.Values.Select(string.Format("NamedGroup='{0}' AND Name='Shift End Time'", ns));
            if (rows.Length > 0)
                Time = Convert.ToDateTime(rows[0]["Value"]);

            rows = _dt.Select(string.Format("NamedGroup='{0}' AND Name='End'", ns));
            if (rows.Length > 0)
            {
                sr = (dsPoliciesAndGroups.ShiftRoundingRow)rows[0];
                sr["Begin"] = Begin;
                sr["End"] = End;
                sr["Time"] = Time;
            }
            else
            {
                sr = _dt.AddShiftRoundingRow(_shift.PolicyGroupPolicyID, namedGroup, "End", Begin, End, Time);
            }

            if (Enabled == false)
                sr.Delete();
            #endregion
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // An empty named group is passed when adding. On OK, UpdateDT re-reads the resulting
            // group from _shift.Values, the same table the dialog was given.
            using (ShiftRoundingForm frm = new ShiftRoundingForm(_shift.PolicyGroupPolicyID, string.Empty, _shift.Values))
            {
                if (frm.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    UpdateDT(frm.NamedGroup, frm.NewNamedGroup);
                }
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            string namedGroup = GetCurrentNamedGroup();

            using (ShiftRoundingForm frm = new ShiftRoundingForm(_shift.PolicyGroupPolicyID, namedGroup, _shift.Values))
            {
                if (frm.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    UpdateDT(frm.NamedGroup, frm.NewNamedGroup);
                }
            }
        }

        /// <summary>
        /// Updates the data table with the new named group.
        /// </summary>
        /// <param name="oldNamedGroup"></param>
        /// <param name="newNamedGroup"></param>
        private void UpdateDT(string oldNamedGroup, string newNamedGroup)
        {
            // Grid rows under the old name are renamed before re-pivoting, so
            // SiftRoundingFromPolicyValues finds and updates them under the new name. When nothing
            // matches, as for a new shift, the pivot adds the rows instead.
            DataRow[] rows = _dt.Select(string.Format("NamedGroup = '{0}'", oldNamedGroup.Replace("'", "''")));

            if (rows.Length > 0)
            {
                foreach (DataRow row in rows)
                {
                    row["NamedGroup"] = newNamedGroup;
                }
                SiftRoundingFromPolicyValues(newNamedGroup);
            }
            else
            {
                SiftRoundingFromPolicyValues(newNamedGroup);
            }
        }

        /// <summary>
        /// Expects a selected row; Edit and Delete are enabled only after SelectionChanged found
        /// one. A group header supplies its group value, and a data row supplies its NamedGroup
        /// column.
        /// </summary>
        private string GetCurrentNamedGroup()
        {
            string namedGroup = string.Empty;

            if (grdShift.GetRow().RowType == Janus.Windows.GridEX.RowType.GroupHeaderRow)
            {
                namedGroup = grdShift.GetRow().GroupValue.ToString();
            }
            else
            {
                dsPoliciesAndGroups.ShiftRoundingRow sr = (dsPoliciesAndGroups.ShiftRoundingRow)((DataRowView)grdShift.GetRow().DataRow).Row;
                namedGroup = sr.NamedGroup;
                sr = null;
            }

            return namedGroup;
        }

        private int ShiftCount()
        {
            // Counts distinct NamedGroup values among the rows left in the view. For example, two
            // shifts with Start and End rows each give four rows and a count of two. A shift with
            // both parts disabled has no rows here and is not counted.
            return _dt.DefaultView.ToTable(true, "NamedGroup").Rows.Count;
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            string namedGroup = GetCurrentNamedGroup();

            if (ShiftCount() <= 1)
            {
                MessageBox.Show(this.ParentForm, 
                    "Unable to delete this shift.\r\nYou must have at least one shift defined.", 
                    "Shift Rounding", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                if (MessageBox.Show(this.ParentForm, 
                    string.Format("Are you sure you want to delete this shift?\r\n\r\n{0}", namedGroup),
                    "Shift Rounding", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // Rows are removed from both tables: from _dt so the grid updates, and from
                    // _shift.Values so Changed sees the deletion.
                    DataRow[] rows = _dt.Select(string.Format("NamedGroup = '{0}'", namedGroup.Replace("'", "''")));
                    foreach (DataRow row in rows)
                    {
                        row.Delete();
                    }

                    rows = _shift.Values.Select(string.Format("NamedGroup = '{0}'", namedGroup.Replace("'", "''")));
                    foreach (DataRow row in rows)
                    {
                        row.Delete();
                    }

                    // Re-running the selection handler updates Edit and Delete for the new
                    // selection and the reduced shift count.
                    grdShift_SelectionChanged(sender, e);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // _dt is created by this control, so it is disposed here together with the designer
            // components.
            if (disposing)
                _dt.Dispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlGrid = new System.Windows.Forms.Panel();
            this.grdShift = new Janus.Windows.GridEX.GridEX();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.pnlGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdShift)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlGrid
            // 
            this.pnlGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlGrid.Controls.Add(this.grdShift);
            this.pnlGrid.Location = new System.Drawing.Point(0, 3);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Size = new System.Drawing.Size(447, 315);
            this.pnlGrid.TabIndex = 0;
            // 
            // grdShift
            // 
            this.grdShift.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdShift.Location = new System.Drawing.Point(0, 0);
            this.grdShift.Name = "grdShift";
            this.grdShift.Size = new System.Drawing.Size(447, 315);
            this.grdShift.TabIndex = 0;
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.Location = new System.Drawing.Point(210, 324);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "&Add...";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEdit.Enabled = false;
            this.btnEdit.Location = new System.Drawing.Point(291, 324);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 23);
            this.btnEdit.TabIndex = 2;
            this.btnEdit.Text = "&Edit...";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new System.Drawing.Point(372, 324);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "&Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // ShiftRoundingConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.pnlGrid);
            this.MaximumSize = new System.Drawing.Size(450, 350);
            this.MinimumSize = new System.Drawing.Size(450, 350);
            this.Name = "ShiftRoundingConfiguration";
            this.Size = new System.Drawing.Size(450, 350);
            this.Load += new System.EventHandler(this.ShiftRoundingConfiguration_Load);
            this.pnlGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdShift)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
