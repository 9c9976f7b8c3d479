using System;
using System.Data;
using garsaTra.Policies.Controls;

namespace garsaTra.Policies.MidnightSplitPolicy
{
    /// <summary>
    /// Midnight shift split rule. The data layer splits the records that cross midnight over the
    /// given date range.
    /// </summary>
    public class MidnightSplit : Rule<PolicyValuesConfiguration>
    {
        public MidnightSplit() : base() { }

        public MidnightSplit(string PolicyGroupPolicyID)
            : base("Midnight Shift Split", PolicyGroupPolicyID)
        {
        }

        public override Guid RuleID
        {
            // Must match the key registered in PolicyRules.
            get { return new Guid("104337E3-30A3-49E2-A7ED-FDF8CE101F97"); }
        }

        public override PolicyMask PolicyStatusMask
        {
            get { return PolicyMask.MidnightSplit; }
        }

        public override void Calculate(DataView dv, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupID,
            DateTime Start, DateTime End, DataView EmployeeList, string EmpListEmpIDCol)
        {
            garsaTra.Policies.DataLayer.MidnightSplit.ProcessMidnightSplit(Start, End, (long)PolicyStatusMask, Common.XML.GenerateEmployeeXML(EmployeeList, EmpListEmpIDCol));
        }
    }
}
