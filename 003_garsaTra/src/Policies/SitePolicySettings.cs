/*
 * Lists the policies of one policy type in a grid grouped by UI group name, with a checkbox per
 * policy, and shows the selected policy's settings control in the right-hand panel. Setting
 * PolicyType creates unassigned site groups on first use, loads the policies and builds one
 * PolicyRules object per policy group. These objects are kept in _siteRules under the group ID,
 * and the grid's selection and checkbox events look rules up there by the row's group and policy
 * IDs. Changed polls every rule's settings control, and Save validates and saves rule by rule,
 * group by group. PolicyType must be set before Save, because Save reads _siteRules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.Common;
using garsaTra.Logging;
using garsaTra.Policies.DataLayer;
using garsaTra.DataLayer.Policies.dsPoliciesAndGroupsTableAdapters;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies
{
    public class SitePolicySettings : UserControl
    {
        /// <summary>
        /// Passed unchanged to the Policies loader in LoadPolicies.
        /// </summary>
        private string _policyGroupID = string.Empty;
        /// <summary>
        /// Set to true by a checkbox edit or when Changed finds an edited rule. It is cleared by
        /// LoadPolicies and by a Save in which every rule validated and saved.
        /// </summary>
        private bool _changed = false;

        private ePolicyType _policyType = ePolicyType.Site;
        /// <summary>
        /// The settings control now shown in pnlPolicyControl. Controls shown before it stay
        /// parented there but hidden.
        /// </summary>
        private Control _currentControl = null;
        private SortedList<string, PolicyRules> _siteRules; // Contains the rules which are processed according to Policy Group. Key = Policy Group ID.
        private garsaTra.Policies.DataLayer.Policies _policies;

        private Janus.Windows.GridEX.GridEX grdxRules;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlMainLeft;
        private System.Windows.Forms.Panel pnlMainRight;
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnlPolicyControl;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.ComponentModel.Container components = null;

        public SitePolicySettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeRules();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cleans up the rule objects.
        /// </summary>
        private void DisposeRules()
        {
            if (_siteRules != null)
            {
                foreach (PolicyRules rules in _siteRules.Values)
                {
                    rules.Dispose();
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlMain = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.pnlMainLeft = new System.Windows.Forms.Panel();
            this.grdxRules = new Janus.Windows.GridEX.GridEX();
            this.pnlMainRight = new System.Windows.Forms.Panel();
            this.pnlPolicyControl = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.pnlMainLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdxRules)).BeginInit();
            this.pnlMainRight.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.splitContainer1);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(3, 3);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(746, 370);
            this.pnlMain.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.pnlMainLeft);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.pnlMainRight);
            this.splitContainer1.Size = new System.Drawing.Size(746, 370);
            this.splitContainer1.SplitterDistance = 247;
            this.splitContainer1.TabIndex = 4;
            // 
            // pnlMainLeft
            // 
            this.pnlMainLeft.Controls.Add(this.grdxRules);
            this.pnlMainLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMainLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlMainLeft.Name = "pnlMainLeft";
            this.pnlMainLeft.Size = new System.Drawing.Size(247, 370);
            this.pnlMainLeft.TabIndex = 0;
            // 
            // grdxRules
            // 
            this.grdxRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdxRules.Location = new System.Drawing.Point(0, 0);
            this.grdxRules.Name = "grdxRules";
            this.grdxRules.Size = new System.Drawing.Size(247, 370);
            this.grdxRules.TabIndex = 3;
            this.grdxRules.CellValueChanged += new Janus.Windows.GridEX.ColumnActionEventHandler(this.grdxRules_CellValueChanged);
            this.grdxRules.SelectionChanged += new System.EventHandler(this.grdxRules_SelectionChanged);
            // 
            // pnlMainRight
            // 
            this.pnlMainRight.Controls.Add(this.pnlPolicyControl);
            this.pnlMainRight.Controls.Add(this.panel1);
            this.pnlMainRight.Controls.Add(this.pnlTitle);
            this.pnlMainRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMainRight.Location = new System.Drawing.Point(0, 0);
            this.pnlMainRight.Name = "pnlMainRight";
            this.pnlMainRight.Size = new System.Drawing.Size(495, 370);
            this.pnlMainRight.TabIndex = 3;
            // 
            // pnlPolicyControl
            // 
            this.pnlPolicyControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPolicyControl.Location = new System.Drawing.Point(10, 24);
            this.pnlPolicyControl.Name = "pnlPolicyControl";
            this.pnlPolicyControl.Size = new System.Drawing.Size(485, 346);
            this.pnlPolicyControl.TabIndex = 8;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(10, 346);
            this.panel1.TabIndex = 7;
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackColor = System.Drawing.SystemColors.Highlight;
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.pnlTitle.Size = new System.Drawing.Size(495, 24);
            this.pnlTitle.TabIndex = 5;
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.SystemColors.Highlight;
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.lblTitle.Location = new System.Drawing.Point(8, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(487, 24);
            this.lblTitle.TabIndex = 4;
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SitePolicySettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlMain);
            this.Name = "SitePolicySettings";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(752, 376);
            this.Load += new System.EventHandler(this.PolicySettings_Load);
            this.VisibleChanged += new System.EventHandler(this.SitePolicySettings_VisibleChanged);
            this.pnlMain.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.pnlMainLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdxRules)).EndInit();
            this.pnlMainRight.ResumeLayout(false);
            this.pnlTitle.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private void PolicySettings_Load(object sender, EventArgs e)
        {
           
            CreateUnassignedSites();
            SetupRulesGrid();
        }

        /// <summary>
        /// Makes CreateUnassignedSites run at most once per instance, even though both Load and the
        /// PolicyType setter call it.
        /// </summary>
        private bool _createUnassignedSites = false;
        /// <summary>
        /// Checks if user has any sites in their management and if they are in any policy groups, if not,
        /// a new group is added for them with Default Policy Rules.
        /// </summary>
        private void CreateUnassignedSites()
        {
            if (!this.DesignMode && !_createUnassignedSites)
            {
                PolicyGroup pg = new PolicyGroup();
                pg.CreateUnassignedSiteGroups();
                pg = null;
                _createUnassignedSites = true;
            }
        }
        /// <summary>
        /// Gets the list of policies to be configured.
        /// </summary>
        private void LoadPolicies()
        {
            // The old rule objects and the old Policies data are disposed before the reload, so
            // switching policy type drops the previous set.
            DisposeRules();

            _siteRules = new SortedList<string, PolicyRules>();

            if (_policies != null)
            {
                _policies.Dispose();
                _policies = null;
            }

            _policies = new DataLayer.Policies(_policyGroupID, _policyType);

            #region Initialize Rules Objects
            // Makes on PolicyRules object for each policy group.
            string policyGroupID = string.Empty;
            // A new PolicyRules is added each time the group ID differs from the previous row's,
            // so Items must keep the rows of one group together. For example, groups G1, G1, G2
            // give two entries, while G1, G2, G1 would make SortedList.Add throw ArgumentException
            // on the repeated key.
            foreach (dsPoliciesAndGroups.PolicyRow r in _policies.Items)
            {
                if (policyGroupID != r.PolicyGroupID)
                {
                    _siteRules.Add(r.PolicyGroupID, new PolicyRules(r.PolicyGroupID, ePolicyType.Site));
                    policyGroupID = r.PolicyGroupID;
                }
            }
            #endregion

            // Binding comes after _siteRules is filled, because the selection and checkbox
            // handlers index _siteRules by the bound rows' IDs.
            grdxRules.SetDataBinding(_policies.Items, "");

            _changed = false;
        }

        private void SetupRulesGrid()
        {
            garsaTra.Common.GridEx.Setup(grdxRules, false, false, false, true, false);
            garsaTra.Common.GridEx.AddColumn(grdxRules, "Active", "", "Enabled", 20, true);
            garsaTra.Common.GridEx.AddColumn(grdxRules, "", "Policy Name", "Description");
            garsaTra.Common.GridEx.AddColumn(grdxRules, "", "Group Name", "UIGroupName");

            grdxRules.RootTable.Columns["Active"].Selectable = true;
            grdxRules.RootTable.Columns["Active"].ColumnType = Janus.Windows.GridEX.ColumnType.CheckBox;
            grdxRules.RootTable.Columns["Active"].CheckBoxTriState = false;
            grdxRules.RootTable.Columns["Active"].EditType = Janus.Windows.GridEX.EditType.CheckBox;

            // Grouping by Group Name adds group header rows to the grid, and the selection handler
            // ignores those rows.
            grdxRules.RootTable.Groups.Add(new Janus.Windows.GridEX.GridEXGroup(grdxRules.RootTable.Columns["Group Name"]));

            grdxRules.RootTable.ExpandableGroups = Janus.Windows.GridEX.InheritableBoolean.True;
            grdxRules.RootTable.Columns["Group Name"].DefaultGroupPrefix = "";
            // Sorting is turned off on every column, so rows keep the order of the bound Items.
            grdxRules.RootTable.Columns["Active"].AllowSort = false;
            grdxRules.RootTable.Columns["Policy Name"].AllowSort = false;
            grdxRules.RootTable.Columns["Group Name"].AllowSort = false;
        }

        private void grdxRules_CellValueChanged(object sender, Janus.Windows.GridEX.ColumnActionEventArgs e)
        {
            if (grdxRules.GetRow() != null
                && grdxRules.GetRow().DataRow != null)
            {
                // The checkbox value is copied into the Enabled property of the rule's settings
                // control, found by the row's group and policy IDs. _changed is set even when no
                // data row is current.
                dsPoliciesAndGroups.PolicyRow pr = (dsPoliciesAndGroups.PolicyRow)((DataRowView)grdxRules.GetRow().DataRow).Row;
                ((IPolicyRule)_siteRules[pr.PolicyGroupID].Rules[pr.PolicyID]).Settings().Enabled = (bool)grdxRules.GetValue("Active");
            }

            _changed = true;
        }

        #region Public Properties

        public bool Changed
        {
            get
            {
                // Once _changed is true the scan is skipped. Otherwise each non-null rule's
                // settings control is asked in turn, and the first one reporting a change latches
                // _changed. The break leaves only the current group's loop, so later groups are
                // still scanned, which does not alter the result.
                if (!_changed && _siteRules != null)
                {
                    foreach (PolicyRules rules in _siteRules.Values)
                    {
                        IDictionaryEnumerator enumerator = rules.Rules.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            if (enumerator.Value != null)
                                if (((IPolicyRuleConfigurationControl)((IPolicyRule)enumerator.Value).Settings()).Changed)
                                {
                                    _changed = true;
                                    break;
                                }
                        }
                    }
                }
                return _changed;
            }
        }

        #endregion

        #region Public Functions

        public bool Save()
        {
            bool validated = true;
            bool allValid = true;

            Log.Verbose("OvertimeSettings Save Start");

            foreach (PolicyRules rules in _siteRules.Values)
            {
                // Each group starts as not valid. An invalid rule stops only its own group, so
                // later groups still save, but any invalid rule or failed save makes the result false.
                validated = false;

                System.Collections.IDictionaryEnumerator enumerator = rules.Rules.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    if (enumerator.Value != null)
                    {
                        validated = ((IPolicyRule)enumerator.Value).Valid();
                        // Rules ahead of an invalid one in the same group have already been saved
                        // by this point, so a false result can follow a partial save. A message
                        // box appears once for each group that hits an invalid rule.
                        if (!validated)
                        {
                            allValid = false;
                            Log.Warning("OvertimeSettings Save " + ((IPolicyRule)enumerator.Value).DisplayName + " has invalid setting values.");
                            MessageBox.Show(((IPolicyRule)enumerator.Value).DisplayName + " has invalid setting values.\r\nPlease correct the erroneous values and try saving again.",
                                "Invalid Values", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }
                        else
                        {
                            // Saving runs before Save so the control can push edits into the rule.
                            // A failed save is logged and makes the result false.
                            try
                            {
                                ((IPolicyRuleConfigurationControl)((IPolicyRule)enumerator.Value).Settings()).Saving();
                                ((IPolicyRule)enumerator.Value).Save();
                            }
                            catch (Exception ex)
                            {
                                Log.Error("OvertimeSettings Form btnSave_Click Error: " + ex.Message);
                                allValid = false;
                            }

                            validated = true;
                        }
                    }
                    else
                    {
                        validated = true;
                    }
                }
            }

            Log.Verbose("OvertimeSettings Save End");

            // _changed is cleared only on full success, so after any failure Changed stays true
            // for the next attempt.
            if (allValid)
            {
                _changed = false;
            }

            return allValid;
        }
        #endregion

        #region Policy Rule Selection

        private void grdxRules_SelectionChanged(object sender, EventArgs e)
        {
            Log.Verbose("OvertimeSettings Form clbRules_SelectedIndexChanged Start");

            // Only record rows change the panel; selecting a group header keeps the current
            // settings control and title.
            if (grdxRules.GetRow() != null &&
                        grdxRules.GetRow().RowType == Janus.Windows.GridEX.RowType.Record)
            {
                dsPoliciesAndGroups.PolicyRow dr = (dsPoliciesAndGroups.PolicyRow)((DataRowView)grdxRules.GetRow().DataRow).Row;
                SetPanelControl(_siteRules[dr.PolicyGroupID][dr.PolicyID].Settings());
                lblTitle.Text = _siteRules[dr.PolicyGroupID][dr.PolicyID].DisplayName;
            }

            Log.Verbose("OvertimeSettings Form clbRules_SelectedIndexChanged End");
        }

        /// <summary>
        /// Shows the new control before hiding the previous one, and skips the hide when the same
        /// control is chosen again. A null control leaves the panel unchanged. Earlier controls are
        /// hidden rather than removed, so each one keeps its state when it is selected again.
        /// </summary>
        private void SetPanelControl(Control c)
        {
            Log.Verbose("OvertimeSettings Form SetPanelControl");
            if (c != null)
            {
                Control previousControl = _currentControl;
                _currentControl = c;

                c.Parent = pnlPolicyControl;
                c.Dock = DockStyle.Fill;
                c.Show();
                c.Invalidate(true);

                if (previousControl != null && !object.Equals(c, previousControl))
                {
                    previousControl.Hide();
                    previousControl = null;
                }
            }
        }
        #endregion

        public ePolicyType PolicyType
        {
            // Setting the type creates unassigned site groups on first use, then LoadPolicies
            // rebuilds the rule objects and rebinds the grid, dropping the previous rule objects.
            // This is skipped in design mode.
            set
            {
                _policyType = value;
                if (!this.DesignMode)
                {
                    CreateUnassignedSites();
                    LoadPolicies();
                }
            }
            get { return _policyType; }
        }

        bool _loaded = false;
        /// <summary>
        /// Runs once, on the first visibility change when the grid has more than one row. Index 1
        /// skips row 0, which under the Group Name grouping is a group header that the selection
        /// handler ignores. EnsureVisible(0) keeps that header row in view.
        /// </summary>
        private void SitePolicySettings_VisibleChanged(object sender, EventArgs e)
        {
            if (!_loaded
                && grdxRules.RowCount > 1)
            {
                _loaded = true;
                grdxRules.Row = 1;
                grdxRules.EnsureVisible(0);
            }
        }

    }
}
