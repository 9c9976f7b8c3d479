/*
 * Holds shift variance values for a policy group and a named group, with the four start and stop
 * variance limits as integers.
 */
using System;

namespace garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.Models
{
    public class ShiftVarianceAdjustmentsValues
    {
        public Guid PolicyGroupPolicyGuid { get; set; }
        public string NamedGroup { get; set; }
        public int ShiftStartVarianceBefore { get; set; }
        public int ShiftStartVarianceAfter { get; set; }
        public int ShiftStopVarianceBefore { get; set; }
        public int ShiftStopVarianceAfter { get; set; }
    }
}
