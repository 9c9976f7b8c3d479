using System;

namespace garsaTra.Policies.OvertimeRoundingPolicy.Models
{
    /// <summary>
    /// One rounding band of the overtime rounding policy (one named group): a day's overtime from
    /// MinMins to MaxMins minutes rounds to RoundsTo minutes. The values stay strings, as stored.
    /// </summary>
    public class OvertimeRoundingRule
    {
        public Guid PolicyGroupPolicyGuid { get; set; }
        public string NamedGroup { get; set; }
        public string MinMins { get; set; }
        public string MaxMins { get; set; }
        public string RoundsTo { get; set; }
    }
}
