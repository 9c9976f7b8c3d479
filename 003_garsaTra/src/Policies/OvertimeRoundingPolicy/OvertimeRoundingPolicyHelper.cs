/*
 * Reads overtime policy settings stored as name/value rows. The two lookups find an enabled link
 * between a policy group and one of two fixed policy ids. The two flatteners group a policy's
 * value rows by NamedGroup and build one model per group, pulling each setting by name through
 * PolicyGroupValueOrEmptyString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.Policies.OvertimeRoundingPolicy.Models;
using garsaTra.EntityFramework.QueryRepository;

namespace garsaTra.Policies.OvertimeRoundingPolicy
{
    public static class OvertimeRoundingPolicyHelper
    {
        /// <summary>
        /// Guid parsing ignores case, so this is the same value as
        /// OvertimeRoundingPolicyRule.RuleGuid.
        /// </summary>
        private static readonly Guid OvertimeRoundingPolicyGuid = new Guid("15EF891D-BF81-4250-9A75-A4412962C847");
        private static readonly Guid DailyOvertimePolicyGuid = new Guid("83F9a264-d0b1-4938-b154-365bcbad9730");

        public static PolicyGroupPolicy GetOvertimeRoundingPolicyGroupPolicy(Guid policyGroupGuid, GenericQueryRepository genericQueryRepository)
        {
            // Returns null when the group has no enabled link to the policy; if there are several,
            // the first one GetAll yields wins.
            return genericQueryRepository.GetAll<PolicyGroupPolicy>().FirstOrDefault(x => x.PolicyGroupID == policyGroupGuid && x.PolicyID == OvertimeRoundingPolicyGuid && x.Enabled);
        }
        public static PolicyGroupPolicy GetDailyOvertimePolicyGroupPolicy(Guid policyGroupGuid, GenericQueryRepository genericQueryRepository)
        {
            return genericQueryRepository.GetAll<PolicyGroupPolicy>().FirstOrDefault(x => x.PolicyGroupID == policyGroupGuid && x.PolicyID == DailyOvertimePolicyGuid && x.Enabled);
        }

        public static DailyOvertimeValues GetFlattenedDailyOvertimeValuesFor(IEnumerable<PolicyGroupValue> policyGroupValues)
        {
            // Only the first NamedGroup's values are returned, and null for empty input; a missing
            // or non-numeric max reaches Int32.Parse and throws FormatException.
            return policyGroupValues.GroupBy(x => x.NamedGroup).Select(group => new DailyOvertimeValues
                {
                    PolicyGroupPolicyGuid = group.First().PolicyGroupPolicyId,
                    OvertimeMax =  Int32.Parse(PolicyGroupValueOrEmptyString("Overtime Max", group)),
                    RegularMax = Int32.Parse(PolicyGroupValueOrEmptyString("Regular Max", group)),
                    NamedGroup = group.Key
                }).FirstOrDefault();
        }

        public static IEnumerable<OvertimeRoundingRule> GetFlattenedOvertimeRoundingRulesFor(IEnumerable<PolicyGroupValue> policyGroupValues)
        {
            // Unlike the daily values, the rounding settings stay strings, with one rule per
            // NamedGroup; ToList runs the grouping once.
            return policyGroupValues.GroupBy(x => x.NamedGroup).Select(group => new OvertimeRoundingRule 
                {
                    PolicyGroupPolicyGuid = group.First().PolicyGroupPolicyId,
                    MinMins = PolicyGroupValueOrEmptyString("MinMins", group),
                    MaxMins = PolicyGroupValueOrEmptyString("MaxMins", group),
                    RoundsTo = PolicyGroupValueOrEmptyString("RoundsTo", group),
                    NamedGroup = group.Key

                }).ToList();
        }

        private static string PolicyGroupValueOrEmptyString(string valueName, IEnumerable<PolicyGroupValue> policyGroupValues)
        {
            // SingleOrDefault throws if a group holds two rows with the same name, so names must
            // be unique within each group.
            var policyGroupValue = policyGroupValues.SingleOrDefault( x =>  x.Name == valueName);

            return policyGroupValue != null ? policyGroupValue.Value : string.Empty;
        }
    }
}
