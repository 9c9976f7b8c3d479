/*
 * Holds one callout rule's settings as plain properties: the policy group and named group, a cost
 * code, and a pay code, rate and minimum hours for the scheduled shift and for off-shift work
 * between a start and an end.
 */
using System;

namespace garsaTra.Policies.CalloutPolicy.Models
{
    public class CalloutRule
    {
        public Guid PolicyGroupPolicyGuid { get; set; }
        public string NamedGroup { get; set; }
        public Guid CostCodeGuid { get; set; }
        public Guid ScheduledShiftPayCodeGuid { get; set; }
        public string ScheduledShiftRate { get; set; }
        public string ScheduledShiftMinimumHours { get; set; }
        public string OffShiftStart { get; set; }
        public string OffShiftEnd { get; set; }
        public Guid OffShiftPayCodeGuid { get; set; }
        public string OffShiftRate { get; set; }
        public string OffShiftMinimumHours { get; set; }
    }
}
