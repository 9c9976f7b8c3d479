/*
 * Shows a grid of cost codes where the user ticks the ones to exclude, then turns those ticks into
 * policy value rows on the rule it was given. The Rule setter has to be called before the control
 * loads, because the Load handler asks that rule for its cost-code table and binds the grid to it.
 * Each checkbox change posts the edit into the bound row and sets the changed flag. Saving then
 * walks every grid row and adds, rewrites or deletes the matching value row, keyed by activity
 * GUID, and clears the flag. The rule class below supplies the rule identity, the status mask, the
 * item list and a Calculate step that passes the period and employee list to the data layer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using garsaTra.Common;
using garsaTra.Logging;
using garsaTra.Policies.DataLayer;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.ExcludedCostCodesPolicy
{
    public partial class ExcludedCostCodesConfig : UserControl, IPolicyRuleConfigurationControl
    {
        /// <summary>
        /// Passed to Images.CreateColoredSquare with each row's integer colour, so the icon column
        /// draws through one dictionary keyed by colour value.
        /// </summary>
        private readonly Dictionary<int, Bitmap> _costCodeColors = new Dictionary<int, Bitmap>();
        /// <summary>
        /// Set by a checkbox change, cleared at the end of Saving, and read through Changed.
        /// </summary>
        private bool _changed;
        /// <summary>
        /// The rule being edited, assigned through Rule. Both Load and Saving read it without a
        /// null check, so it must be set before either runs.
        /// </summary>
        private ExcludedCostCodes _excludedCostCode;
        /// <summary>
        /// The cost-code table the grid is bound to. Its Selected column holds the exclude ticks
        /// that Saving reads.
        /// </summary>
        private dsPoliciesAndGroups.ExcludedCostCodesDataTable _items;

        public ExcludedCostCodesConfig()
        {
            InitializeComponent();
        }

        #region IPolicyRuleConfigurationControl Members

        /// <summary>
        /// The setter casts to ExcludedCostCodes, so passing any other IPolicyRule implementation
        /// throws InvalidCastException.
        /// </summary>
        public IPolicyRule Rule
        {
            get
            {
                Log.Information("ExcludedCostCodes ExcludedCostCodesConfig Get Rule");
                return _excludedCostCode;
            }
            set
            {
                Log.Information("ExcludedCostCodes ExcludedCostCodesConfig Set Rule");
                _excludedCostCode = (ExcludedCostCodes) value;
            }
        }

        /// <summary>
        /// The error state is simply the visibility of the red label docked at the bottom of the
        /// control.
        /// </summary>
        public bool Error
        {
            get
            {
                Log.Information("ExcludedCostCodes ExcludedCostCodesConfig Get Error: " + lblError.Visible);
                return lblError.Visible;
            }
            set
            {
                Log.Information("ExcludedCostCodes ExcludedCostCodesConfig Set Error: " + value);
                lblError.Visible = value;
            }
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the UserControl's own Enabled
        /// property.
        /// </summary>
        bool IPolicyRuleConfigurationControl.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        /// <summary>
        /// Reconciles each grid row with the rule's Values table. A ticked row with no value row
        /// gets one inserted, a ticked row that has one gets it rewritten, and an unticked row that
        /// has one gets it deleted. Only the in-memory DataTable rows change here.
        /// </summary>
        public void Saving()
        {
            dsPoliciesAndGroups.PolicyValueRow NewRow;
            PolicyGroup GroupWrapper;

            foreach (dsPoliciesAndGroups.ExcludedCostCodesRow dr in _items)
            {
                // The match is found with a DataTable filter such as Value='<activity guid>', and
                // only the first matching row is used.
                DataRow[] dra =
                    _excludedCostCode.Values.Select(string.Format("Value='{0}'", dr.ActivityGUID));

                if (dr.Selected) //the user has selected this cost code for exclusion
                {
                    if (dra.GetLength(0) > 0) //the value already exists, just update it
                    {
                        ((dsPoliciesAndGroups.PolicyValueRow) dra[0]).Value = dr.ActivityGUID.ToString();
                        ((dsPoliciesAndGroups.PolicyValueRow) dra[0]).Name =
                            string.Format("Selected-{0}", dr.ActivityGUID);
                        ((dsPoliciesAndGroups.PolicyValueRow) dra[0]).NamedGroup = "Default";
                    }
                    else //value does not already exist, insert it
                    {
                        // A new row also needs its owning policy group. That group is loaded from
                        // the rule's PolicyGroupPolicyID, which must parse as a Guid, to fill in
                        // the group name and ID.
                        NewRow = _excludedCostCode.Values.NewPolicyValueRow();

                        NewRow.Value = dr.ActivityGUID.ToString();
                        NewRow.Name = string.Format("Selected-{0}", dr.ActivityGUID);
                        NewRow.NamedGroup = "Default";
                        NewRow.PolicyGroupPolicyID = _excludedCostCode.PolicyGroupPolicyID;
                        NewRow.PolicyName = _excludedCostCode.DisplayName;
                        GroupWrapper = new PolicyGroup();
                        GroupWrapper.LoadByPolicyGroupPolicyGUID(new Guid(_excludedCostCode.PolicyGroupPolicyID));
                        NewRow.PolicyGroupName = GroupWrapper.Description;
                        NewRow.PolicyGroupID = GroupWrapper.PolicyGroupID;
                        GroupWrapper = null;
                        _excludedCostCode.Values.AddPolicyValueRow(NewRow);
                    }
                }
                else
                {
                    // DataRow.Delete marks an existing row as Deleted and leaves it in the table
                    // until changes are accepted. A row added since the last AcceptChanges is
                    // removed at once.
                    if (dra.GetLength(0) > 0) //the user has unchecked this item, and it existed previously, delete it
                    {
                        ((dsPoliciesAndGroups.PolicyValueRow) dra[0]).Delete();
                    }
                }
            }
            // Cleared because the Values table now matches the grid.
            _changed = false;
        }

        public bool Changed
        {
            get { return _changed; }
        }

        #endregion

        /// <summary>
        /// Runs on first display and dereferences _excludedCostCode, so Rule must already be set by
        /// this point.
        /// </summary>
        private void ExcludedCostCodesConfig_Load(object sender, EventArgs e)
        {
            new Settings();
            _items = _excludedCostCode.Items();
            degCostCode.DataSource = _items;
        }

        /// <summary>
        /// PostEditor pushes the checkbox's new state into the bound row's Selected field straight
        /// away, so Saving sees the change even if the cell editor is still open.
        /// </summary>
        private void ValueChanged(object sender, EventArgs e)
        {
            ValidEntries();
            grdvCostCodes.PostEditor();
            _changed = true;
        }

        private void ValidEntries()
        {
        }

        /// <summary>
        /// Fills the unbound Icon column. The row's Color field is turned into text, parsed as an
        /// int and drawn as a coloured square. An empty or non-numeric Color value makes
        /// Convert.ToInt32 throw FormatException.
        /// </summary>
        private void grdvCostCodes_CustomUnboundColumnData(object sender,
                                                           DevExpress.XtraGrid.Views.Base.
                                                               CustomColumnDataEventArgs e)
        {
            if (e.Column.FieldName == ("Icon") && e.IsGetData)
            {
                int intColor =
                    System.Convert.ToInt32(grdvCostCodes.GetDataRow(e.RowHandle)["Color"].ToString());
                e.Value = Images.CreateColoredSquare(_costCodeColors, intColor);
            }
        }

        private void grdvCostCodes_RowClick(object sender, DevExpress.XtraGrid.Views.Grid.RowClickEventArgs e)
        {
            Console.WriteLine(_items.Count);
        }
    }

    internal class ExcludedCostCodes : Rule<ExcludedCostCodesConfig>
    {
        private Dictionary<int, DayOTItem> _dict = new Dictionary<int, DayOTItem>();
        private string _inDayOfWeekString = string.Empty;

        public ExcludedCostCodes()
        {
        }

        public ExcludedCostCodes(string PolicyGroupPolicyID)
            : base("Excluded Cost Codes", PolicyGroupPolicyID)
        {
        }


        /// <summary>
        /// The same fixed GUID is built on every call.
        /// </summary>
        public override Guid RuleID
        {
            get { return new Guid("{57B2BC7D-4E2E-45A9-A24E-BFB5E9A64F7A}"); }
        }

        public override PolicyMask PolicyStatusMask
        {
            get { return PolicyMask.ExcludedCostCodes; }
        }

        /// <summary>
        /// The DataView and column-name arguments are ignored. The data layer receives the period,
        /// the status mask cast to long and the employee list serialised to XML.
        /// </summary>
        public override void Calculate(DataView dv, string EmployeeIDColumn, string HoursWorkedColumn,
                                       string WorkDateColumn, string PolicyGroupID, DateTime Start, DateTime End,
                                       DataView EmployeeList, string EmpListEmpIDCol)
        {
            DataLayer.ExcludedCostCodes.ProcessExcludedCostCodes(Start, End, (long)PolicyStatusMask, XML.GenerateEmployeeXML(EmployeeList, EmpListEmpIDCol));
        }

        /// <summary>
        /// Returns the cost-code rows for this policy group policy. PolicyGroupPolicyID must parse
        /// as a Guid.
        /// </summary>
        public dsPoliciesAndGroups.ExcludedCostCodesDataTable Items()
        {
            return DataLayer.ExcludedCostCodes.Items(new Guid(PolicyGroupPolicyID));
        }
    }
}
