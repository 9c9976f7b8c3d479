using System;
using System.Collections.Generic;

namespace garsaTra.Policies.OvertimeRebalancingPolicy.Models
{
    /// <summary>
    /// Rule model used by the Overtime Rebalancing Policy
    /// </summary>
    public class OvertimeRebalancingRule
    {
        /// <summary>
        /// Links PolicyGroup to Policies by Guid
        /// </summary>
        public Guid PolicyGroupPolicyGuid { get; set; }
        /// <summary>
        /// Threshold setting for the policy.
        /// </summary>
        public String OvertimeRebalancingThreshold { get; set; }
        /// <summary>
        /// The time allocation model used to rebalance the overtime.
        /// </summary>
        public String OvertimeRebalancingTimeAllocationModel { get; set; }
        /// <summary>
        /// Use Preferred Days custom option.
        /// </summary>
        public String OvertimeRebalancingUsePreferredDays { get; set; }
        /// <summary>
        /// List of preffered days used by the time allocation model.
        /// </summary>
        public String OvertimeRebalancingPreferredDays { get; set; }
    }
}
