/*
 * Looks up an employee's enabled overtime rebalancing policy and flattens its named values into an
 * OvertimeRebalancingRule. For resolves the employee's policy group, then finds the enabled
 * PolicyGroupPolicy for that group whose PolicyID equals the fixed Guid. It turns that policy's
 * PolicyGroupValues into the rule. The file also declares a plain holder of running totals for
 * proportional rebalancing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies.OvertimeRebalancingPolicy.Models;
using Enumerable = System.Linq.Enumerable;


namespace garsaTra.Policies.OvertimeRebalancingPolicy.Behavior
{
    public class GetOvertimeRebalancingRule
    {
        /// <summary>
        /// This is the PolicyID that marks a policy-group row as overtime rebalancing.
        /// </summary>
        private static readonly Guid OvertimeRebalancingPolicyGuid = new Guid("35445561-3893-4D0C-8440-FF64BF0BCD62");

        public static PolicyGroupPolicy GetOvertimeRoundingPolicyGroupPolicy(Guid policyGroupGuid, GenericQueryRepository genericQueryRepository)
        {
            return genericQueryRepository.GetAll<PolicyGroupPolicy>().FirstOrDefault(x => x.PolicyGroupID == policyGroupGuid && x.PolicyID == OvertimeRebalancingPolicyGuid && x.Enabled);
        }

        /// <summary>
        /// Returns null when the employee's group has no enabled rebalancing policy. It also
        /// returns null when the policy has no values, because the flattening step then has no
        /// group to select.
        /// </summary>
        public virtual OvertimeRebalancingRule For(Guid employeeGuid, GenericQueryRepository genericQueryRepository)
        {
            OvertimeRebalancingRule overtimeRebalancingRule = null;
            var policyGroupPolicy = GetOvertimeRoundingPolicyGroupPolicy(employeeGuid.GetEmployeePolicyGroupGuid(genericQueryRepository), genericQueryRepository);
            if (policyGroupPolicy != null)
            {
                overtimeRebalancingRule = GetFlattenedOvertimeRebalancingRuleFor(policyGroupPolicy.PolicyGroupValues.ToList());
            }

            return overtimeRebalancingRule;
        }

        private static OvertimeRebalancingRule GetFlattenedOvertimeRebalancingRuleFor(IEnumerable<PolicyGroupValue> policyGroupValues)
        {
            // Values are grouped by NamedGroup and only the first group becomes the rule. Its
            // PolicyGroupPolicyId is taken from the group's first value.
            return policyGroupValues.GroupBy(x => x.NamedGroup).Select(group => new OvertimeRebalancingRule
                {
                    PolicyGroupPolicyGuid = group.First().PolicyGroupPolicyId,
                    OvertimeRebalancingThreshold = PolicyGroupValueOrEmptyString("OvertimeRebalancingThreshold", group),
                    OvertimeRebalancingPreferredDays = PolicyGroupValueOrEmptyString("OvertimeRebalancingPreferredDays", group),
                    OvertimeRebalancingTimeAllocationModel = PolicyGroupValueOrEmptyString("OvertimeRebalancingTimeAllocationModel", group),
                    OvertimeRebalancingUsePreferredDays = PolicyGroupValueOrEmptyString("OvertimeRebalancingUsePreferredDays", group)

                }).FirstOrDefault();
        }

        private static string PolicyGroupValueOrEmptyString(string valueName, IEnumerable<PolicyGroupValue> policyGroupValues)
        {
            // A name missing from the group yields an empty string. SingleOrDefault throws if the
            // same name appears twice in one group.
            var policyGroupValue = Enumerable.SingleOrDefault(policyGroupValues, x => x.Name == valueName);
            return (policyGroupValue != null) ? policyGroupValue.Value : String.Empty;
        }
    } 

    /// <summary>
    /// Holds overall and weekly overtime totals as properties and daily applied totals as public
    /// fields. It has no logic of its own.
    /// </summary>
    public class ProportionalRebalancingRunningTotals
    {
        public decimal Ot2Total { get; set; }
        public decimal Ot1Total { get; set; }
        public decimal WeeklyOt1AppliedTotal { get; set; }
        public decimal WeeklyOt2AppliedTotal { get; set; }
        public decimal WeeklyQualifyingHoursTotal { get; set; }
        public decimal WeeklyQualifyingHoursAppliedTotal { get; set; }
        public decimal DailyOt1AppliedTotal;
        public decimal DailyOt2AppliedTotal;
    }
}
