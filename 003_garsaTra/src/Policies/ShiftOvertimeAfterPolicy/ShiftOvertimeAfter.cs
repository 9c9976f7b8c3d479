/*
 * Runs the overtime-after policy for one employee over a date range by naming the injected rule
 * and calling its Calculate. Any exception is logged and then rethrown.
 */
using System;
using garsaTra.Logging;
using garsaTra.Policies.ShiftOvertimeAfterPolicy;

namespace garsaTra.Policies.ShiftOvertimeAfterPolicy
{
	public class ShiftOvertimeAfter
	{
		public string PolicyGroupIdColumn { get; set; }
		private readonly ShiftOvertimeAfterPolicyRule _shiftOvertimeAfterPolicyRule;

		public ShiftOvertimeAfter(ShiftOvertimeAfterPolicyRule shiftOvertimeAfterPolicyRule)
		{
			_shiftOvertimeAfterPolicyRule = shiftOvertimeAfterPolicyRule;
		}

		public void ApplyShiftOvertimeAfterPolicy(Guid employeeGuid, DateTime startDate, DateTime endDate)
		{
            Log.Verbose("+++Begin ApplyShiftOvertimeAfterPolicy");
			try
			{
                // The display name is set on every call, before Calculate runs.
                _shiftOvertimeAfterPolicyRule.DisplayName = "Overtime After";
                _shiftOvertimeAfterPolicyRule.Calculate(employeeGuid, startDate, endDate);
            } 
            catch(Exception ex)
			{
                Log.Error("OvertimeCalculator ApplyShiftOvertimeAfterPolicy Error:" + ex.Message, ex);
				// A bare throw keeps the original stack trace, so callers still see where the
				// failure came from.
				throw;
			}
			
		}
	}
}
