/*
 * Gives callers an apply and an unapply entry point for the shift variance adjustments policy over
 * an employee and a date range. Both methods set the display name on the rule passed to the
 * constructor, then hand the same three arguments to its Calculate or ResetFor method. Failures
 * are logged with their message and rethrown.
 */
using System;
using garsaTra.Logging;
using garsaTra.Policies.ShiftVarianceAdjustmentsPolicy;

namespace garsaTra.Policies.ShiftVarianceAdjustmentsPolicy
{
    public class ShiftVarianceAdjustments
    {
        private readonly ShiftVarianceAdjustmentsPolicyRule _shiftVarianceAdjustmentsPolicyRule;

        public string PolicyGroupIdColumn { get; set; }

        public ShiftVarianceAdjustments(ShiftVarianceAdjustmentsPolicyRule shiftVarianceAdjustmentsPolicyRule)
        {
            _shiftVarianceAdjustmentsPolicyRule = shiftVarianceAdjustmentsPolicyRule;
        }

        public void ApplyPolicy(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            try
            {
                _shiftVarianceAdjustmentsPolicyRule.DisplayName = "Shift Variance Adjustments";
                _shiftVarianceAdjustmentsPolicyRule.Calculate(employeeGuid, startDate, endDate);
            }
            catch (Exception ex)
            {
                Log.Error("Shift Variance Adjustments Calculator Apply Shift Variance Adjustments Policy Error:" + ex.Message);
                // A bare throw rethrows the original exception with its stack trace, so callers
                // still see the failure after it is logged.
                throw;
            }
        }

        public void UnapplyPolicy(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            try
            {
                _shiftVarianceAdjustmentsPolicyRule.DisplayName = "Shift Variance Adjustments";
                _shiftVarianceAdjustmentsPolicyRule.ResetFor(employeeGuid, startDate, endDate);
            }
            catch (Exception ex)
            {
                Log.Error("Shift Variance Adjustments Calculator Apply Shift Variance Adjustments Policy Error:" + ex.Message);
                throw;
            }
        }
    }
}
