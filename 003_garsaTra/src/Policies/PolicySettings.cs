/*
 * Lets a user review and edit the settings of every employee policy in one policy group. Assigning
 * PolicyGroupID builds a PolicyRules set and a Policies list for that group, and binds the list to
 * a grid of rules. The grid is grouped by UI group name and kept in Sequence order. Selecting a
 * row looks up the rule through the PolicyRules indexer, which loads it on first use, and docks
 * the rule's Settings() control in the right-hand panel. Ticking Active turns the rule on or off.
 * Changed and Save work only on rules that have been loaded this way.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using garsaTra.Policies.DataLayer;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies
{
    /// <summary>
    /// Summary description for PolicySettings.  A user control for configuration policies.
    /// </summary>
    public class PolicySettings : UserControl
    {
        private Panel pnlMainLeft;
        private Janus.Windows.GridEX.GridEX grdxRules;
        private Panel pnlMain;
        private Panel pnlPolicyControl;
        private Label lblTitle;
        private GroupBox groupBox1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private string _policyGroupID = String.Empty;
        /// <summary>
        /// Set by any grid cell edit, or by Changed when a loaded rule's settings control reports a
        /// change. It is cleared only by a Save that returns true or by assigning PolicyGroupID.
        /// </summary>
        private bool _changed;
        /// <summary>
        /// Holds the settings control now shown in pnlPolicyControl, so it can be hidden when a
        /// different rule is selected.
        /// </summary>
        private Control _currentControl;
        /// <summary>
        /// Created only in the PolicyGroupID setter, yet the grid handlers, Changed and Save all
        /// read it. PolicyGroupID must therefore be set before any of them run.
        /// </summary>
        private PolicyRules _rules;
        private DataLayer.Policies _policies;

        /// <summary>
        /// Constructor
        /// </summary>
        public PolicySettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_rules != null)
                {
                    // PolicyRules.Dispose disposes each rule that was loaded, along with that
                    // rule's resources.
                    _rules.Dispose();
                }

                if (components != null)
                {
                    components.Dispose();
                }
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
            this.pnlMainLeft = new System.Windows.Forms.Panel();
            this.grdxRules = new Janus.Windows.GridEX.GridEX();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pnlPolicyControl = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlMainLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdxRules)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMainLeft
            // 
            this.pnlMainLeft.Controls.Add(this.grdxRules);
            this.pnlMainLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlMainLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlMainLeft.Name = "pnlMainLeft";
            this.pnlMainLeft.Size = new System.Drawing.Size(200, 412);
            this.pnlMainLeft.TabIndex = 0;
            // 
            // grdxRules
            // 
            this.grdxRules.Location = new System.Drawing.Point(0, 0);
            this.grdxRules.Name = "grdxRules";
            this.grdxRules.Size = new System.Drawing.Size(200, 402);
            this.grdxRules.TabIndex = 3;
            this.grdxRules.CellValueChanged += new Janus.Windows.GridEX.ColumnActionEventHandler(this.grdxRules_CellValueChanged);
            this.grdxRules.FormattingRow += new Janus.Windows.GridEX.RowLoadEventHandler(this.grdxRules_FormattingRow);
            this.grdxRules.SelectionChanged += new System.EventHandler(this.grdxRules_SelectionChanged);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.groupBox1);
            this.pnlMain.Controls.Add(this.lblTitle);
            this.pnlMain.Controls.Add(this.pnlMainLeft);
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(697, 412);
            this.pnlMain.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.pnlPolicyControl);
            this.groupBox1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(206, 27);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(464, 375);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            // 
            // pnlPolicyControl
            // 
            this.pnlPolicyControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPolicyControl.Location = new System.Drawing.Point(3, 16);
            this.pnlPolicyControl.MaximumSize = new System.Drawing.Size(450, 350);
            this.pnlPolicyControl.MinimumSize = new System.Drawing.Size(450, 350);
            this.pnlPolicyControl.Name = "pnlPolicyControl";
            this.pnlPolicyControl.Size = new System.Drawing.Size(450, 350);
            this.pnlPolicyControl.TabIndex = 8;
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitle.Location = new System.Drawing.Point(206, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(440, 24);
            this.lblTitle.TabIndex = 4;
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PolicySettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlMain);
            this.Name = "PolicySettings";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(705, 420);
            this.Load += new System.EventHandler(this.PolicySettings_Load);
            this.pnlMainLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdxRules)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private void PolicySettings_Load(object sender, EventArgs e)
        {
            SetupRulesGrid();
        }
        /// <summary>
        /// Summary description for property PolicyGroupID.
        /// </summary>
        public string PolicyGroupID
        {
            get
            {
                return _policyGroupID;
            }
            set
            {
                // The previous group's rules are disposed before the new set is built. The new
                // PolicyRules starts with every entry null, so each rule is loaded again on
                // demand.
                if (_rules != null)
                {
                    _rules.Dispose();
                }

                _rules = new PolicyRules(value, DataLayer.ePolicyType.Employee);
                _policyGroupID = value;


                if (_policies != null)
                {
                    _policies.Dispose();
                    _policies = null;
                }

                // Both _rules and _policies are replaced before the grid is rebound. This way,
                // grid events on the new rows look up rules of the new group.
                _policies = new DataLayer.Policies(value, DataLayer.ePolicyType.Employee);

                grdxRules.SetDataBinding(_policies.Items, "");

                // The new group starts unchanged. Edits to the previous group's rules are not
                // saved here.
                _changed = false;
            }//set
        }//PolicyGroupID

        private void SetupRulesGrid()
        {
            // The Sequence column is added but hidden, so it can serve as the sort key.
            garsaTra.Common.GridEx.Setup(grdxRules, false, false, false, true, false);

            garsaTra.Common.GridEx.AddColumn(grdxRules, "Active", "", "Enabled", 20, true);
            garsaTra.Common.GridEx.AddColumn(grdxRules, "", "Policy Name", "Description");
            garsaTra.Common.GridEx.AddColumn(grdxRules, "", "Group Name", "UIGroupName");
            garsaTra.Common.GridEx.AddColumn(grdxRules, "Sequence", "Sequence", "Sequence");

            grdxRules.RootTable.Columns["Sequence"].Visible = false;
            grdxRules.AutomaticSort = false;

            //Add a checkbox for the enabled policy button
            grdxRules.RootTable.Columns["Active"].Selectable = true;

            grdxRules.RootTable.Columns["Active"].ColumnType = Janus.Windows.GridEX.ColumnType.CheckBox;
            grdxRules.RootTable.Columns["Active"].CheckBoxTriState = false;
            grdxRules.RootTable.Columns["Active"].EditType = Janus.Windows.GridEX.EditType.CheckBox;

            //Add the grouping
            grdxRules.RootTable.Groups.Add(
                new Janus.Windows.GridEX.GridEXGroup(grdxRules.RootTable.Columns["Group Name"]));

            // Rows are grouped by Group Name. The empty prefix makes each group header show just
            // the group name.
            grdxRules.RootTable.ExpandableGroups = Janus.Windows.GridEX.InheritableBoolean.True;
            grdxRules.RootTable.Columns["Group Name"].DefaultGroupPrefix = "";

            //Set no sorting
            grdxRules.RootTable.Columns["Active"].AllowSort = false;
            grdxRules.RootTable.Columns["Policy Name"].AllowSort = false;
            grdxRules.RootTable.Columns["Group Name"].AllowSort = false;

            // Sequence is the only sort key. Automatic sort and per-column sorting are off, so
            // rows keep Sequence order inside each group.
            grdxRules.RootTable.SortKeys.Add("Sequence");
        }//SetupRulesGrid

        private void grdxRules_CellValueChanged(object sender, Janus.Windows.GridEX.ColumnActionEventArgs e)
        {
            // Group header rows have no DataRow, so this check skips them along with the case of
            // no current row.
            if ((grdxRules.GetRow() != null) && (grdxRules.GetRow().DataRow != null))
            {
                dsPoliciesAndGroups.PolicyRow poldr =
                    ((dsPoliciesAndGroups.PolicyRow)((System.Data.DataRowView)grdxRules.GetRow().DataRow).Row);

                // The indexer loads the rule if it has not been used yet. Ticking Active on a row
                // that was never selected therefore still creates the rule and its settings
                // control.
                _rules[poldr.PolicyID].Settings().Enabled = (bool)grdxRules.GetValue("Active");


            }
            // This is set even when no record row is current.
            _changed = true;
        }

        /// <summary>
        /// Determines whether any changes have been made to the policy rules
        /// </summary>
        public bool Changed
        {
            get
            {
                // Once _changed is true the scan is skipped, so the result stays true until a
                // successful Save or a new PolicyGroupID.
                if (!_changed)
                {
                    IDictionaryEnumerator ide = _rules.Rules.GetEnumerator();

                    while (ide.MoveNext())
                    {
                        // Null entries are rules never fetched through the indexer. They have no
                        // settings control, so they cannot hold changes.
                        if (ide.Value != null)
                        {
                            if (((IPolicyRuleConfigurationControl)((IPolicyRule)ide.Value).Settings()).Changed)
                            {
                                _changed = true;
                                break;
                            }//if
                        }//if
                    }//while
                }//if


                return _changed;
            }
        }


        /// <summary>
        /// Save all of the rules
        /// </summary>
        public bool Save()
        {
            // validSave ends as the outcome for the last rule processed. If no rule has been
            // loaded, the loop does nothing, Save returns false and _changed is left as it was.
            bool validSave = false;

            Logging.Log.Verbose("OvertimeSettings Save Start");
            IDictionaryEnumerator ide = _rules.Rules.GetEnumerator();
            while (ide.MoveNext())
            {
                if (ide.Value != null)
                {
                    if (((IPolicyRule)ide.Value).Valid())
                    {
                        // The settings control's Saving() runs before the rule's own Save().
                        try
                        {
                            ((IPolicyRuleConfigurationControl)((IPolicyRule)ide.Value).Settings()).Saving();
                            ((IPolicyRule)ide.Value).Save();
                        }
                        catch (Exception ex)
                        {
                            // A failure while saving is logged and stops the save, so the
                            // changed state is kept.
                            Logging.Log.Error("OvertimeSettings Form btnSave_Click Error: " + ex.Message);
                            validSave = false;
                            break;
                        }//catch
                        validSave = true;
                    }
                    else
                    {
                        // An invalid rule stops the loop after a warning box. Rules enumerated
                        // before it have already been saved. Hashtable enumeration order is not
                        // fixed, so which rules those are can vary.
                        Logging.Log.Warning("OvertimeSettings Save " +
                            ((IPolicyRule)ide.Value).DisplayName +
                            " has invalid setting values.");
                        validSave = false;

                        MessageBox.Show(((IPolicyRule)ide.Value).DisplayName +
                            " has invalid setting values.\r\nPlease correct the erroneous values and try saving again.",
                            "Invalid Values",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        break;
                    }
                }//if
            }//while
            Logging.Log.Verbose("OvertimeSettings Save End");

            if (validSave)
            {
                _changed = false;
            }

            return validSave;
        }//Save

        private void grdxRules_SelectionChanged(object sender, EventArgs e)
        {
            Logging.Log.Verbose("OvertimeSettings Form clbRules_SelectedIndexChanged Start");
            // Only Record rows carry a PolicyRow. Group header rows are ignored, so the panel
            // keeps its current control.
            if ((grdxRules.GetRow() != null) && (grdxRules.GetRow().RowType == Janus.Windows.GridEX.RowType.Record))
            {
                dsPoliciesAndGroups.PolicyRow poldr =
                    ((dsPoliciesAndGroups.PolicyRow)((System.Data.DataRowView)grdxRules.GetRow().DataRow).Row);

                // The first selection of a rule loads it. Later selections reuse the same rule
                // object and the same settings control.
                SetPanelControl(_rules[poldr.PolicyID].Settings());

                lblTitle.Text = _rules[poldr.PolicyID].DisplayName;
            }

            Logging.Log.Verbose("OvertimeSettings Form clbRules_SelectedIndexChanged End");
        }//grdxRules_SelectionChanged

        private void SetPanelControl(Control c)
        {
            Logging.Log.Verbose("OvertimeSettings Form SetPanelControl");
            if (c != null)
            {
                Control oldControl = _currentControl;

                _currentControl = c;

                // Setting Parent moves the control into the panel. A control shown before is
                // parented again, not created anew.
                c.Parent = pnlPolicyControl;
                c.Dock = DockStyle.Fill;
                c.Show();
                c.Invalidate(true);
                if (oldControl != null)
                {
                    // If the same rule is selected again, its control stays visible. Otherwise the
                    // previous control is hidden but not disposed, and it remains a child of the
                    // panel.
                    if (oldControl != _currentControl)
                    {
                        oldControl.Hide();
                        oldControl = null;
                    }
                }
            }
        }//SetPanelControl

        private void grdxRules_FormattingRow(object sender, Janus.Windows.GridEX.RowLoadEventArgs e)
        {
        }

        
    }//PolicySettings
}
