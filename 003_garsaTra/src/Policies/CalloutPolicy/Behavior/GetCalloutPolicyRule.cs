/*
 * Finds the callout rule for a shift and a cost code. It looks up the shift's policy group, then
 * that group's enabled entry for the callout policy. The entry's name/value rows are then folded
 * into one CalloutRule per NamedGroup, and the rule whose cost code matches is returned. Null
 * comes back when there is no enabled entry or no rule with that cost code. Every lookup goes
 * through the repository passed in, so one instance can serve many calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;

namespace garsaTra.Policies.CalloutPolicy.Behavior
{
    public class GetCalloutPolicyRule
    {
        /// <summary>
        /// Only PolicyGroupPolicy rows whose PolicyID equals this value are considered.
        /// </summary>
        private static readonly Guid CalloutPolicyMagicGuid = new Guid("D546BF52-CCAC-4093-86C2-F60C203622A6");

        public Models.CalloutRule For(Guid shiftGuid, Guid callOutCostCode, GenericQueryRepository repository)
        {
            Models.CalloutRule matchingRule = null;
            // A shift with no policy group gives Guid.Empty, which is then searched for like any
            // other group id.
            var policyGroupPolicies = GetPolicyGroupPolicies(GetShiftPolicyGroupGuid(shiftGuid, repository), repository);
            if (policyGroupPolicies != null)
            {
                var calloutRules = GetFlattenedCalloutRulesFor(policyGroupPolicies.PolicyGroupValues.ToList());
                matchingRule = GetMatchingRuleForCalloutCostCode(calloutRules, callOutCostCode);
            }
            return matchingRule;
        }

        private static PolicyGroupPolicy GetPolicyGroupPolicies(Guid policyGroupGuid, GenericQueryRepository genericQueryRepository)
        {
            // If several enabled rows match, the first one returned is used.
            return genericQueryRepository.GetAll<PolicyGroupPolicy>()
                .FirstOrDefault(
                    x =>
                        x.PolicyGroupID == policyGroupGuid && x.PolicyID == CalloutPolicyMagicGuid && x.Enabled
                );
        }

        private static Guid GetShiftPolicyGroupGuid(Guid shiftGuid, GenericQueryRepository genericQueryRepository)
        {
            var returnValue = Guid.Empty;
            // A shift that appears in more than one ShiftPolicyGroup row resolves to the first one
            // returned.
            var result = genericQueryRepository.GetAll<ShiftPolicyGroup>().FirstOrDefault(x => x.ShiftGuid == shiftGuid);
            if (result != null)
            {
                returnValue = result.PolicyGroupGuid;
            }
            return returnValue;
        }

        private static IEnumerable<Models.CalloutRule> GetFlattenedCalloutRulesFor(
            IEnumerable<PolicyGroupValue> policyGroupValues)
        {
            // Each NamedGroup of values becomes one rule. A missing pay code or cost code value
            // is returned as an empty string and read as Guid.Empty.
            return policyGroupValues.GroupBy(x => x.NamedGroup)
                .Select(group =>
                    new Models.CalloutRule
                    {
                        PolicyGroupPolicyGuid = group.First().PolicyGroupPolicyId,
                        ScheduledShiftPayCodeGuid = GuidOrEmpty(PolicyGroupValueOrEmptyString("StandardPayCodeGuid", group)),
                        OffShiftStart = PolicyGroupValueOrEmptyString("SpecialStartTime", group),
                        OffShiftEnd = PolicyGroupValueOrEmptyString("SpecialEndTime", group),
                        CostCodeGuid = GuidOrEmpty(PolicyGroupValueOrEmptyString("CostCodeGuid", group)),
                        OffShiftMinimumHours = PolicyGroupValueOrEmptyString("SpecialMinimumHours", group),
                        OffShiftRate = PolicyGroupValueOrEmptyString("SpecialRate", group),
                        ScheduledShiftMinimumHours = PolicyGroupValueOrEmptyString("StandardMinimumHours", group),
                        ScheduledShiftRate = PolicyGroupValueOrEmptyString("StandardRate", group),
                        OffShiftPayCodeGuid = GuidOrEmpty(PolicyGroupValueOrEmptyString("SpecialPayCodeGuid", group)),
                        NamedGroup = group.Key,
                    }).ToList();
        }

        /// <summary>
        /// An absent name gives an empty string. Two values with the same name in one group make
        /// SingleOrDefault throw.
        /// </summary>
        private static String PolicyGroupValueOrEmptyString(string valueName, IEnumerable<PolicyGroupValue> group)
        {
            var pgv = group.SingleOrDefault(value => value.Name == valueName);
            if (pgv != null)
            {
                return pgv.Value;
            }
            return string.Empty;
        }

        private static Guid GuidOrEmpty(string value)
        {
            // Text that is not empty but is not a GUID makes Guid.Parse throw.
            return string.IsNullOrEmpty(value) ? Guid.Empty : Guid.Parse(value);
        }


        /// <summary>
        /// Two rules with the same cost code make SingleOrDefault throw. A rule with no cost code
        /// holds Guid.Empty, which matches a record with no ActivityGuid, because the caller reads
        /// that record's activity with GetValueOrDefault.
        /// </summary>
        public Models.CalloutRule GetMatchingRuleForCalloutCostCode(IEnumerable<Models.CalloutRule> calloutRules,
            Guid costCodeGuid)
        {
            return calloutRules.SingleOrDefault(rule => rule.CostCodeGuid == costCodeGuid);
        }
    }
}
