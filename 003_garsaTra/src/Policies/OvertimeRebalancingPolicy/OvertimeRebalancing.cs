/*
 * Runs the overtime rebalancing rule for one employee, date range and week start day. ApplyPolicy
 * names the injected rule, then calls its Calculate. Any exception is logged with its message and
 * rethrown.
 */
using System;
using garsaTra.Policies.OvertimeRebalancingPolicy.Behavior;

using garsaTra.Logging;

namespace garsaTra.Policies.OvertimeRebalancingPolicy
{
    public class OvertimeRebalancing
    {
        #region Properties

        private readonly OvertimeRebalancingPolicyRule _overtimeRebalancingPolicyRule;
        public string PolicyGroupIdColumn { get; set; }

        #endregion

        #region Constructors

        public OvertimeRebalancing(OvertimeRebalancingPolicyRule overtimeRebalancingPolicyRule)
        {
            _overtimeRebalancingPolicyRule = overtimeRebalancingPolicyRule;
        }

        #endregion

        #region Methods

        public void ApplyPolicy(Guid employeeGuid, DateTime startDate, DateTime endDate, DayOfWeek weekStartDay)
        {            
            try
            {
                // The display name is set on every call, before Calculate runs, so the rule always
                // carries this name while calculating.
                _overtimeRebalancingPolicyRule.DisplayName = "Overtime Rebalancing";               
                _overtimeRebalancingPolicyRule.Calculate(employeeGuid, startDate, endDate, weekStartDay);
            }
            catch (Exception ex)
            {
                Log.Error("Overtime Rebalancing Calculator Apply Overtime Rebalancing Policy Error:" + ex.Message);
                // A bare throw keeps the original exception and stack trace for callers, while the
                // log entry records only its message.
                throw;
            }
        }

        #endregion

    }
}
