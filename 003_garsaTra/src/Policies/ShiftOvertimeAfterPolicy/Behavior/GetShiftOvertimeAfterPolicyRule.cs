/*
 * Finds the overtime-after settings for a shift by following a chain of lookups. The shift leads
 * to its policy group through ShiftPolicyGroup. The group leads to its enabled PolicyGroupPolicy
 * for the fixed rule id, and that policy's values become one OvertimeAfterRule. Returns null when
 * no enabled policy matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies.ShiftOvertimeAfterPolicy.Models;
using MitaTo.DependencyResolution;

namespace garsaTra.Policies.ShiftOvertimeAfterPolicy.Behavior
{
    public class GetShiftOvertimeAfterPolicyRule
    {
        private static readonly Guid ShiftOvertimeAfterRuleGuid = new Guid("BCD9C7F4-8C5A-454D-B3D7-33927278F536");
        public OvertimeAfterRule For(Guid shiftGuid, GenericQueryRepository repository)
        {
            OvertimeAfterRule overtimeAfterRule = null;

            // A shift with no ShiftPolicyGroup row yields Guid.Empty, which is still passed to the
            // policy lookup.
            var policyGroupPolicy = GetPolicyGroupPolicies(GetShiftPolicyGroupGuid(shiftGuid, repository), repository);

            if (policyGroupPolicy != null)
            {
                // Values are grouped by NamedGroup, one rule per group. SingleOrDefault gives null
                // when there are no values and throws when they span more than one group.
                overtimeAfterRule = GetFlattenedRulesFor(policyGroupPolicy.PolicyGroupValues.ToList())
                                        .SingleOrDefault();
            }

            return overtimeAfterRule;
        }

        private static PolicyGroupPolicy GetPolicyGroupPolicies(Guid policyGroupGuid, GenericQueryRepository genericQueryRepository)
        {
            return genericQueryRepository.GetAll<PolicyGroupPolicy>()
                                        .FirstOrDefault(x => x.PolicyGroupID == policyGroupGuid
                                                                && x.PolicyID == ShiftOvertimeAfterRuleGuid
                                                                && x.Enabled);
        }

        private static Guid GetShiftPolicyGroupGuid(Guid shiftGuid, GenericQueryRepository genericQueryRepository)
        {
            var policyGroupGuid = Guid.Empty;

            var shiftForGuid = genericQueryRepository.GetAll<ShiftPolicyGroup>()
                                .FirstOrDefault(x => x.ShiftGuid == shiftGuid);

            if (shiftForGuid != null)
            {
                policyGroupGuid = shiftForGuid.PolicyGroupGuid;
            }

            return policyGroupGuid;
        }

        /// <summary>
        /// Each rule takes the group's first PolicyGroupPolicyId and its four settings as raw
        /// strings, which AdjustTimeRecord later parses.
        /// </summary>
        private static IEnumerable<OvertimeAfterRule> GetFlattenedRulesFor(IEnumerable<PolicyGroupValue> policyGroupValues)
        {
            return policyGroupValues.GroupBy(x => x.NamedGroup)
                .Select(group => new OvertimeAfterRule
                {
                    PolicyGroupPolicyGuid = @group.First().PolicyGroupPolicyId,
                    UseOT1 = PolicyGroupValueOrEmptyString("UseOT1", @group),
                    UseOT2 = PolicyGroupValueOrEmptyString("UseOT2", @group),
                    OT1After = PolicyGroupValueOrEmptyString("OT1After", @group),
                    OT2After = PolicyGroupValueOrEmptyString("OT2After", @group),
                    NamedGroup = @group.Key
                })
                .ToList();
        }

        /// <summary>
        /// A missing setting becomes an empty string, which AdjustTimeRecord reads as false for
        /// UseOT1 and UseOT2. Two values with the same name in one group make SingleOrDefault
        /// throw.
        /// </summary>
        private static string PolicyGroupValueOrEmptyString(string valueName, IEnumerable<PolicyGroupValue> group)
        {
            var policyGroupValue = group.SingleOrDefault(value => value.Name == valueName);
            if (policyGroupValue != null)
            {
                return policyGroupValue.Value;
            }
            return string.Empty;
        }

    }
}
