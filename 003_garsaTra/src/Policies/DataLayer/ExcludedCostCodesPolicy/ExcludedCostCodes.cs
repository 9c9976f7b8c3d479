/*
 * Acts as a rule for excluded cost codes, identified by a fixed GUID and the ExcludedCostCodes
 * policy mask flag, and hands its work to a data-layer class of the same simple name. Calculate
 * turns the employee list into an XML string and passes it, with the date range and the mask as a
 * long, to ProcessExcludedCostCodes. Items loads the configured rows for this rule's policy group
 * policy ID.
 */
using System;
using System.Data;
using garsaTra.Common;
using garsaTra.DataLayer.Policies;
using garsaTra.Policies;
using garsaTra.Policies.ExcludedCostCodesPolicy;

namespace garsaTra.Policies.DataLayer.ExcludedCostCodesPolicy
{
    public class ExcludedCostCodes :
        Rule<ExcludedCostCodesConfig>
    {
        public const string ExcludedCostCodePolicyGuid = "57B2BC7D-4E2E-45A9-A24E-BFB5E9A64F7A";

        public ExcludedCostCodes()
        {

        }
        public ExcludedCostCodes(string PolicyGroupPolicyID) : base("Excluded Cost Codes", PolicyGroupPolicyID)
        {

        }

        public override Guid RuleID
        {
            // A new Guid is parsed from the constant on every read, so RuleID always compares
            // equal across instances.
            get { return new Guid(ExcludedCostCodePolicyGuid); }
        }


        public override PolicyMask PolicyStatusMask
        {
            get
            {
                return PolicyMask.ExcludedCostCodes;
            }
        }

        public override void Calculate(DataView dataView, string employeeIDColumn, string hoursWorkedColumn, string workDateColumn,
                                      string policyGroupID, DateTime start, DateTime end, DataView employeeList, string empListEmpIDCol)
        {
            string EmpGuidXMLString = XML.GenerateEmployeeXML(employeeList, empListEmpIDCol);
            // The name is fully qualified because, inside this class, a bare ExcludedCostCodes
            // would resolve to this rule class rather than to the data-layer type.
            garsaTra.Policies.DataLayer.ExcludedCostCodes.ProcessExcludedCostCodes(start, end, (long) PolicyStatusMask, EmpGuidXMLString);

        }
        public dsPoliciesAndGroups.ExcludedCostCodesDataTable Items()
        {
            // Both constructors can leave PolicyGroupPolicyID without a GUID string; the Guid
            // constructor throws if the string is null or malformed.
            return garsaTra.Policies.DataLayer.ExcludedCostCodes.Items(new Guid(PolicyGroupPolicyID));
        }
    }
}
