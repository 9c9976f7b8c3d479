using System;

namespace garsaTra.Policies.OvertimeRoundingPolicy.Models
{
    /// <summary>
    /// The daily overtime policy's limits ("Regular Max", "Overtime Max") that overtime rounding
    /// keeps OT1 within.
    /// </summary>
    public class DailyOvertimeValues
    {
        public Guid PolicyGroupPolicyGuid { get; set; }
        public string NamedGroup { get; set; }
        public int RegularMax { get; set; }
        public int OvertimeMax { get; set; }
    }
}
