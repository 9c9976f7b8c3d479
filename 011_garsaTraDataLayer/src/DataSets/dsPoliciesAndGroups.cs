/*
 * Declares typed tables for policy groups, policies, policy group policies, policy values, shift
 * rounding entries, employees' policy groups and excluded cost codes, plus the adapter that loads
 * the cost-code table. Columns come from each row class's properties in declaration order, and
 * Fill adds any other result column. No table declares a primary key, so duplicate rows are
 * accepted and Rows.Find cannot be used. The constructor registers no tables with the DataSet.
 */
using System;
using System.Data;

namespace garsaTra.DataLayer.Policies
{
    /// <summary>
    /// Typed DataSet of the policy groups, written by hand (its designer code is missing), holding
    /// only the tables, columns and methods that the code uses; Fill adds any further column a
    /// procedure returns.
    /// </summary>
    public partial class dsPoliciesAndGroups : DataSet
    {
        public dsPoliciesAndGroups()
        {
            DataSetName = "dsPoliciesAndGroups";
        }

        public partial class EmployeePolicyGroupDataTable : TypedTable<EmployeePolicyGroupRow>
        {
            /// <summary>
            /// Employee rows hold their PolicyGroupID as text, the same string key that
            /// PolicyGroupRow and PolicyRow carry.
            /// </summary>
            public EmployeePolicyGroupDataTable() : base("EmployeePolicyGroup") { }
        }

        public partial class EmployeePolicyGroupRow : TypedRow
        {
            internal EmployeePolicyGroupRow(DataRowBuilder builder) : base(builder) { }
            public Guid EmployeeGUID { get => Get<Guid>(); set => Set(value); }
            public string DisplayName { get => Get<string>(); set => Set(value); }
            public string EmployeeNumber { get => Get<string>(); set => Set(value); }
            public string Category { get => Get<string>(); set => Set(value); }
            public string PolicyGroupID { get => Get<string>(); set => Set(value); }
        }

        public partial class ExcludedCostCodesDataTable : TypedTable<ExcludedCostCodesRow>
        {
            public ExcludedCostCodesDataTable() : base("ExcludedCostCodes") { }
        }

        public partial class ExcludedCostCodesRow : TypedRow
        {
            internal ExcludedCostCodesRow(DataRowBuilder builder) : base(builder) { }
            public Guid ActivityGUID { get => Get<Guid>(); set => Set(value); }
            /// <summary>
            /// Selected is computed by ExcludedCostCodesTableAdapter rather than read from a column
            /// of tb_Activity.
            /// </summary>
            public bool Selected { get => Get<bool>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public string ActivityNumber { get => Get<string>(); set => Set(value); }
            public int Color { get => Get<int>(); set => Set(value); }
        }

        public partial class PolicyDataTable : TypedTable<PolicyRow>
        {
            public PolicyDataTable() : base("Policy") { }
        }

        public partial class PolicyRow : TypedRow
        {
            internal PolicyRow(DataRowBuilder builder) : base(builder) { }
            public string PolicyGroupID { get => Get<string>(); set => Set(value); }
            public string PolicyID { get => Get<string>(); set => Set(value); }
            public bool Enabled { get => Get<bool>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public string UIGroupName { get => Get<string>(); set => Set(value); }
            public int Sequence { get => Get<int>(); set => Set(value); }
        }

        public partial class PolicyGroupDataTable : TypedTable<PolicyGroupRow>
        {
            /// <summary>
            /// Rows pair a PolicyGroupID with its description. Policy, PolicyGroupPolicy,
            /// PolicyValue and EmployeePolicyGroup rows refer to a group by this ID.
            /// </summary>
            public PolicyGroupDataTable() : base("PolicyGroup") { }
        }

        public partial class PolicyGroupRow : TypedRow
        {
            internal PolicyGroupRow(DataRowBuilder builder) : base(builder) { }
            public string PolicyGroupID { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
        }

        public partial class PolicyGroupPolicyDataTable : TypedTable<PolicyGroupPolicyRow>
        {
            public PolicyGroupPolicyDataTable() : base("PolicyGroupPolicy") { }
            /// <summary>
            /// Rows are created in two steps: NewPolicyGroupPolicyRow returns a detached row with
            /// this table's columns, the caller sets its properties, and AddPolicyGroupPolicyRow
            /// attaches it. A property left unset stays DBNull and throws when read.
            /// </summary>
            public PolicyGroupPolicyRow NewPolicyGroupPolicyRow() => (PolicyGroupPolicyRow)NewRow();
            public void AddPolicyGroupPolicyRow(PolicyGroupPolicyRow row) => Rows.Add(row);
        }

        public partial class PolicyGroupPolicyRow : TypedRow
        {
            internal PolicyGroupPolicyRow(DataRowBuilder builder) : base(builder) { }
            public string PolicyGroupPolicyID { get => Get<string>(); set => Set(value); }
            public string PolicyGroupID { get => Get<string>(); set => Set(value); }
            public string PolicyID { get => Get<string>(); set => Set(value); }
            public bool Enabled { get => Get<bool>(); set => Set(value); }
        }

        public partial class PolicyValueDataTable : TypedTable<PolicyValueRow>
        {
            public PolicyValueDataTable() : base("PolicyValue") { }
            public PolicyValueRow NewPolicyValueRow() => (PolicyValueRow)NewRow();
            public void AddPolicyValueRow(PolicyValueRow row) => Rows.Add(row);
            /// <summary>
            /// Values are placed by position into the columns in property order, so this parameter
            /// list must keep PolicyValueRow's property order. A null string is stored as DBNull.
            /// </summary>
            public PolicyValueRow AddPolicyValueRow(string PolicyGroupPolicyID, string PolicyGroupID, string PolicyGroupName, string NamedGroup, string Name, string Value,
                bool Enabled, string PolicyName, string PolicyDescription) =>
                AddRow(PolicyGroupPolicyID, PolicyGroupID, PolicyGroupName, NamedGroup, Name, Value, Enabled, PolicyName, PolicyDescription);
        }

        public partial class PolicyValueRow : TypedRow
        {
            internal PolicyValueRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The adapter below compares this same key with
            /// tb_PolicyGroupValue.PolicyGroupPolicyId when it marks cost codes.
            /// </summary>
            public string PolicyGroupPolicyID { get => Get<string>(); set => Set(value); }
            public string PolicyGroupID { get => Get<string>(); set => Set(value); }
            public string PolicyGroupName { get => Get<string>(); set => Set(value); }
            public string NamedGroup { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Value { get => Get<string>(); set => Set(value); }
            public bool Enabled { get => Get<bool>(); set => Set(value); }
            public string PolicyName { get => Get<string>(); set => Set(value); }
            public string PolicyDescription { get => Get<string>(); set => Set(value); }
        }

        public partial class ShiftRoundingDataTable : TypedTable<ShiftRoundingRow>
        {
            public ShiftRoundingDataTable() : base("ShiftRounding") { }
            /// <summary>
            /// Follows the same positional rule as AddPolicyValueRow, so the arguments must keep
            /// ShiftRoundingRow's property order.
            /// </summary>
            public ShiftRoundingRow AddShiftRoundingRow(string PolicyGroupPolicyID, string NamedGroup, string Name, DateTime Begin, DateTime End, DateTime Time) =>
                AddRow(PolicyGroupPolicyID, NamedGroup, Name, Begin, End, Time);
        }

        public partial class ShiftRoundingRow : TypedRow
        {
            internal ShiftRoundingRow(DataRowBuilder builder) : base(builder) { }
            public string PolicyGroupPolicyID { get => Get<string>(); set => Set(value); }
            public string NamedGroup { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public DateTime Begin { get => Get<DateTime>(); set => Set(value); }
            public DateTime End { get => Get<DateTime>(); set => Set(value); }
            public DateTime Time { get => Get<DateTime>(); set => Set(value); }
        }
    }
}

namespace garsaTra.DataLayer.Policies.dsPoliciesAndGroupsTableAdapters
{
    /// <summary>
    /// Active cost codes, each marked Selected when the policy group policy holds a value naming it
    /// (the excluded cost codes of that policy).
    /// </summary>
    public class ExcludedCostCodesTableAdapter : TableAdapterBase
    {
        /// <summary>
        /// Lists every active activity in ActivityNumber order. Selected is true when a
        /// tb_PolicyGroupValue row of the given policy group policy holds that activity's GUID as
        /// text, in the form CAST to varchar(36) produces, so stored values must use that form to
        /// match. The CAST to bit makes Selected load as a boolean. A policy group policy with no
        /// values returns every activity with Selected false.
        /// </summary>
        public dsPoliciesAndGroups.ExcludedCostCodesDataTable GetData(Guid PolicyGroupPolicyGUID) =>
            Fill(new dsPoliciesAndGroups.ExcludedCostCodesDataTable(),
                "SELECT a.ActivityGUID, CAST(CASE WHEN EXISTS (SELECT 1 FROM tb_PolicyGroupValue v WHERE v.PolicyGroupPolicyId = @PolicyGroupPolicyGUID " +
                "AND v.Value = CAST(a.ActivityGUID AS varchar(36))) THEN 1 ELSE 0 END AS bit) AS Selected, a.Description, a.ActivityNumber, a.Color " +
                "FROM tb_Activity a WHERE a.Status = 1 ORDER BY a.ActivityNumber",
                Parameter("@PolicyGroupPolicyGUID", SqlDbType.UniqueIdentifier, PolicyGroupPolicyGUID));
    }
}
