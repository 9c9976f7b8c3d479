/*
 * Shift rounding rule, loaded by PolicyRules through the GUID returned by RuleID. Its Calculate
 * ignores the DataView and column-name arguments. It hands the date range, the Shift status mask
 * and an XML list of the given employees to the data layer, which does the rounding.
 */
using System;
using System.Data;
using garsaTra.Logging;
using garsaTra.Common;
using garsaTra.Policies;
using garsaTra.Policies.DataLayer;
using Ruling = garsaTra.Policies.DataLayer.ShiftRounding;

namespace garsaTra.Policies.ShiftRoundingPolicy
{
    public class ShiftRounding : Rule<ShiftRondingPolicy.UI.ShiftRoundingConfiguration>
    {

        public ShiftRounding() : base() { }

        public ShiftRounding(string PolicyGroupPolicyID)
            : base("Shift Rounding", PolicyGroupPolicyID)
        {

        }//ShiftRounding


        /// <summary>
        /// The unique identifier for this rule used when instantiating the class.  This must be
        /// unique across all rules
        /// </summary>
        public override Guid RuleID
        {
            get { return new Guid("7A6D9896-3D2C-45F6-87F9-A0E199F17BFA"); }
        }

        public override PolicyMask PolicyStatusMask
        {
            get { return PolicyMask.Shift; }
        }

        public override void Calculate(DataView dv, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupID,
            DateTime Start, DateTime End, DataView EmployeeList, string EmpListEmpIDCol)
        {

            // The PolicyMask value is cast to long for the data layer call. EmployeeList and
            // EmpListEmpIDCol are used only to build the employee XML that scopes the rounding.
            garsaTra.Policies.DataLayer.ShiftRounding.RoundValues(Start, End, (long)PolicyStatusMask, Common.XML.GenerateEmployeeXML(EmployeeList, EmpListEmpIDCol));

        }//Calculate

    }//ShiftRounding
}
