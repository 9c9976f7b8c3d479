/*
 * Finds the overtime-rounding rule for a day's total overtime. It resolves the employee's policy
 * group, then that group's overtime rounding policy. It flattens the policy's values into rules
 * and picks the rule whose MinMins–MaxMins window, converted to hours, contains the total. It
 * returns null when the group has no such policy or no rule matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies.OvertimeRoundingPolicy.Models;

namespace garsaTra.Policies.OvertimeRoundingPolicy.Behavior
{
    public class GetOvertimeRoundingRule
    {
        public virtual OvertimeRoundingRule For(TimeRecordTimeValues timeRecordTimeValues, Guid employeeGuid,
            GenericQueryRepository genericQueryRepository)
        {
            OvertimeRoundingRule matchingRule = null;
            var policyGroupPolicy = OvertimeRoundingPolicyHelper.GetOvertimeRoundingPolicyGroupPolicy(SharedPolicyBehavior.GetEmployeePolicyGroupGuid(employeeGuid, genericQueryRepository), genericQueryRepository);

            if (policyGroupPolicy != null)
            {
                var overtimeRoundingRules = OvertimeRoundingPolicyHelper.GetFlattenedOvertimeRoundingRulesFor(policyGroupPolicy.PolicyGroupValues.ToList());
                matchingRule = GetMatchingRuleForTimeRecord(overtimeRoundingRules, timeRecordTimeValues);
            }
            
            return matchingRule;
        }

        public OvertimeRoundingRule GetMatchingRuleForTimeRecord(IEnumerable<OvertimeRoundingRule> overtimeRoundingRules, TimeRecordTimeValues timeRecordTimeValues)
        {

            // Both bounds are inclusive; MinMins "31" and MaxMins "60" cover about 0.5167 to 1.0
            // hours, so 0.75 matches. SingleOrDefault throws if overlapping windows make two rules
            // match, and decimal.Parse throws on non-numeric bounds.
            return overtimeRoundingRules.SingleOrDefault(rule =>
                                                         timeRecordTimeValues.TotalOvertime >=
                                                         (decimal.Parse(rule.MinMins)/60) &&
                                                         timeRecordTimeValues.TotalOvertime <=
                                                         (decimal.Parse(rule.MaxMins)/60));

        }
    }
}
