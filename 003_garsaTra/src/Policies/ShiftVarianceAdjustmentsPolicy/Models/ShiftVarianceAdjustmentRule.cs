/*
 * Carries one shift variance rule for a policy group: its policy guid and the start and stop
 * variance limits, before and after, as strings.
 */
using System;

namespace garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.Models
{
    public class ShiftVarianceAdjustmentRule
    {
        public Guid PolicyGroupPolicyGuid { get; set; }
        public string ShiftStartVarianceAfter { get; set; }
        public string ShiftStartVarianceBefore { get; set; }
        public string ShiftStopVarianceAfter { get; set; }
        public string ShiftStopVarianceBefore { get; set; }

        public ShiftVarianceAdjustmentRule()
        {
        }
    }
}
