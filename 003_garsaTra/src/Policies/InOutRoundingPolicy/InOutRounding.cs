using System;
using System.Data;
using garsaTra.Policies.Controls;

namespace garsaTra.Policies.InOutRoundingPolicy
{
    /// <summary>
    /// In/out (punch) rounding rule. All rounding is done by the data layer over the given date
    /// range, as for shift rounding.
    /// </summary>
    public class InOutRounding : Rule<PolicyValuesConfiguration>
    {
        public InOutRounding() : base() { }

        public InOutRounding(string PolicyGroupPolicyID)
            : base("In/Out Rounding", PolicyGroupPolicyID)
        {
        }

        public override Guid RuleID
        {
            // Must match the key registered in PolicyRules.
            get { return new Guid("93F9FD0A-19E6-44C8-8ED4-A36462212FB8"); }
        }

        public override PolicyMask PolicyStatusMask
        {
            get { return PolicyMask.InOut; }
        }

        public override void Calculate(DataView dv, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupID,
            DateTime Start, DateTime End, DataView EmployeeList, string EmpListEmpIDCol)
        {
            garsaTra.Policies.DataLayer.InOutRounding.RoundValues(Start, End, (long)PolicyStatusMask, Common.XML.GenerateEmployeeXML(EmployeeList, EmpListEmpIDCol));
        }
    }
}
