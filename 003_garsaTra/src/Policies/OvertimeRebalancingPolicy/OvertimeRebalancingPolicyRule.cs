/*
 * Defines the overtime rebalancing policy rule. A fixed identifier and a status mask mark the
 * rule, and four string settings are read and written through the base class's name-keyed indexer.
 * Calculation for an employee and date range is passed to the injected
 * ApplyOvertimeRebalancingPolicy. The DataView-based calculation from the base contract throws
 * instead of running.
 */
using System;
using System.Data;
using garsaTra.Logging;
using garsaTra.Policies.OvertimeRebalancingPolicy.Behavior;
using garsaTra.Policies.OvertimeRebalancingPolicy.UI;

namespace garsaTra.Policies.OvertimeRebalancingPolicy
{
    public class OvertimeRebalancingPolicyRule : PolicyRule<OvertimeRebalancingConfiguration>
    {

        #region properties

        private static readonly Guid OvertimeRebalancingPolicyGuid = new Guid("35445561-3893-4D0C-8440-FF64BF0BCD62");

        private readonly ApplyOvertimeRebalancingPolicy _applyOvertimeRebalancingPolicy;

        #endregion

        #region constructors

        public OvertimeRebalancingPolicyRule(ApplyOvertimeRebalancingPolicy applyOvertimeRebalancingPolicy)
        {
            _applyOvertimeRebalancingPolicy = applyOvertimeRebalancingPolicy;
        }

        #endregion

        #region PolicyRule Overrides

        public override Guid RuleID { get { return OvertimeRebalancingPolicyGuid; } }

        /// <summary>
        /// Returns the same static identifier as RuleID, so the rule's ID can be read without an
        /// instance.
        /// </summary>
        public static Guid RuleGuid { get { return OvertimeRebalancingPolicyGuid; } }

        public override PolicyMask PolicyStatusMask { get { return PolicyMask.OvertimeRebalancing; } }


        /// <summary>
        /// Each setting is a string stored under a key equal to its property name. No parsing or
        /// validation happens here, so any conversion falls to whoever reads the value.
        /// </summary>
        public string OvertimeRebalancingThreshold
        {
            get { return this["OvertimeRebalancingThreshold"]; }
            set { this["OvertimeRebalancingThreshold"] = value; }
        }

        public string OvertimeRebalancingTimeAllocationModel
        {
            get { return this["OvertimeRebalancingTimeAllocationModel"]; }
            set { this["OvertimeRebalancingTimeAllocationModel"] = value; }
        }

        public string OvertimeRebalancingUsePreferredDays
        {
            get { return this["OvertimeRebalancingUsePreferredDays"]; }
            set { this["OvertimeRebalancingUsePreferredDays"] = value; }
        }

        public string OvertimeRebalancingPreferredDays
        {
            get { return this["OvertimeRebalancingPreferredDays"]; }
            set { this["OvertimeRebalancingPreferredDays"] = value; }
        }

        /// <summary>
        /// This overload does not override the base contract. It passes all four arguments
        /// unchanged to the injected behavior, which makes it the only calculation path this rule
        /// carries out.
        /// </summary>
        public void Calculate(Guid employeeGuid, DateTime startDate, DateTime endDate, DayOfWeek weekStartDay)
        {
            _applyOvertimeRebalancingPolicy.ToTimeRecordsWithWorkDatesWithin(employeeGuid, startDate, endDate, weekStartDay);
        }

        public override void Calculate(DataView dv, string employeeIdColumn, string hoursWorkedColumn, string workDateColumn, string policyGroupId, DateTime start, DateTime end, DataView employeeList, string empListEmpIdCol)
        {
            // This always throws, so callers that use the base class's DataView signature fail.
            // Use the Guid and date overload above instead.
            throw new NotSupportedException();
        }

        #endregion
    }
}
