/*
 * Adapts overtime rounding to the PolicyRule base. It reports a fixed rule id and status mask, and
 * forwards calculation and reset for an employee and date range to the two injected behaviour
 * objects.
 */
using System;
using garsaTra.EntityFramework;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies.OvertimeRoundingPolicy.Behavior;
using garsaTra.Policies.OvertimeRoundingPolicy.UI;

namespace garsaTra.Policies.OvertimeRoundingPolicy
{
    public class OvertimeRoundingPolicyRule : PolicyRule<OvertimeRoundingConfiguration>
    {
        readonly ApplyOvertimeRoundingPolicy _applyOvertimeRoundingPolicy;
        readonly UnapplyOvertimeRoundingPolicy _unapplyOvertimeRoundingPolicy;

        /// <summary>
        /// Shared by the RuleID override and the static RuleGuid, so the id can be read with or
        /// without an instance.
        /// </summary>
        private static readonly Guid OvertimeRuleGuid = new Guid("15ef891d-bf81-4250-9a75-a4412962c847");
        public override Guid RuleID
        {
            get { return OvertimeRuleGuid; }
        }

        public static Guid RuleGuid
        {
            get { return OvertimeRuleGuid; }
        }

        public override PolicyMask PolicyStatusMask
        {
            get { return PolicyMask.OvertimeRounding; }
        }

        public OvertimeRoundingPolicyRule(ApplyOvertimeRoundingPolicy applyOvertimeRoundingPolicy, UnapplyOvertimeRoundingPolicy unapplyOvertimeRoundingPolicy)
        {
            _applyOvertimeRoundingPolicy = applyOvertimeRoundingPolicy;
            _unapplyOvertimeRoundingPolicy = unapplyOvertimeRoundingPolicy;
        }

        /// <summary>
        /// Applies rounding to time records whose work dates fall in the range; ResetFor is the
        /// reverse path, through the unapply behaviour.
        /// </summary>
        public void Calculate(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            _applyOvertimeRoundingPolicy.ToTimeRecordsWithWorkDatesWithin(employeeGuid, startDate, endDate);
        }

        public void ResetFor(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            _unapplyOvertimeRoundingPolicy.ResetTimeRecordsWithWorkDatesWithin(employeeGuid, startDate, endDate);
        }
    }
}
