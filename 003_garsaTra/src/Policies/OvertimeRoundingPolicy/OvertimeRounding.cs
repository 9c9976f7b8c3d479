/*
 * Wraps one overtime rounding rule so callers can apply or reverse it for an employee's time
 * records within a date range. Each method sets the rule's display name, delegates to the rule,
 * and logs any failure before rethrowing.
 */
using System;
using garsaTra.EntityFramework;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Logging;

namespace garsaTra.Policies.OvertimeRoundingPolicy
{
    public class OvertimeRounding
    {
        private readonly OvertimeRoundingPolicyRule _overtimeRoundingPolicyRule;

        public string PolicyGroupIdColumn { get; set; }

        public OvertimeRounding(OvertimeRoundingPolicyRule overtimeRoundingPolicyRule)
        {
            _overtimeRoundingPolicyRule = overtimeRoundingPolicyRule;
        }

        public void ApplyOvertimeRoundingPolicy(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            try
            {
                // The display name is set on the shared rule instance before each call, so it
                // reflects whichever method ran last.
                _overtimeRoundingPolicyRule.DisplayName = "Daily OverTime Rounding";
                _overtimeRoundingPolicyRule.Calculate(employeeGuid, startDate, endDate);
            }
            catch (Exception exception)
            {
                Log.Error("OvertimeCalculator ApplyOvertimeRoundingPolicy Error:" + exception.Message);
                // A bare throw keeps the original stack trace after logging, so callers still see
                // the failure.
                throw;
            }
        }
        
        public void UnapplyOvertimeRoundingPolicy(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            try
            {
                _overtimeRoundingPolicyRule.DisplayName = "Daily Overtime Rounding";
                _overtimeRoundingPolicyRule.ResetFor(employeeGuid, startDate, endDate);
            }
            catch (Exception exception)
            {
                Log.Error("OvertimeCalculator ApplyOvertimeRoundingPolicy Error:" + exception.Message);
                throw;
            }
        }
    }
}
