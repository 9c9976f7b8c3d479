using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.Models;

namespace garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.Behavior
{

    /// <summary>
    /// Helper class that provides information regarding Shift Variance Adjustments policy and
    /// how it applies to a specific shift
    /// </summary>
    public class ShiftAdjustmentHelper
    {
        /// <summary>
        /// Gets the Shift Adjustment Rule for a specific shift (based on the shift's associated policy group)
        /// </summary>
        /// <param name="shiftGuid"></param>
        /// <param name="repository"></param>
        /// <returns></returns>
        public ShiftVarianceAdjustmentRule GetShiftAdjustmentValuesFor(Guid shiftGuid, 
                                                                            GenericQueryRepository repository)
        {
            // Stays null when the shift has no enabled variance adjustment policy in its group, so
            // callers must handle a null rule.
            ShiftVarianceAdjustmentRule shiftVarianceAdjustmentRule = null;
            // A shift with no policy group yields Guid.Empty here, which then matches no policy
            // group row in the lookup below.
            Guid policyGroupGuid = GetShiftPolicyGroupGuid(shiftGuid, repository);
            PolicyGroupPolicy policyGroup = GetPolicyGroupPolicies(policyGroupGuid, repository);
            if (policyGroup != null)
            {
                // SingleOrDefault throws if the values span more than one named group, so each
                // policy group may hold only one named group of variance settings.
                shiftVarianceAdjustmentRule = GetFlattenedRulesFor(policyGroup.PolicyGroupValues.ToList()).SingleOrDefault();
            }
            return shiftVarianceAdjustmentRule;
        }
        /// <summary>
        /// Gets the current Shift Adjustment Guid defined by GarsaTra that corresponds to "How Shift Start/Stop Times affect OT"
        /// </summary>
        public static readonly Guid ShiftVarianceAdjustmentGuid = new Guid("2969AE27-EE0B-41EC-AA6B-9E640A97A928");

        /// <summary>
        /// Returns the PolicyGroupPolicy object for the given Policy Group Guid
        /// </summary>
        /// <param name="policyGroupGuid">The Policy Group Guid</param>
        /// <param name="genericQueryRepository">A database context to query against</param>
        public static PolicyGroupPolicy GetPolicyGroupPolicies(Guid policyGroupGuid, GenericQueryRepository genericQueryRepository)
        {
            // Only an enabled row for the variance adjustment policy counts; a disabled one is
            // treated as if the group had no such policy.
            return genericQueryRepository.GetAll<PolicyGroupPolicy>().FirstOrDefault(
                x => x.PolicyGroupID == policyGroupGuid
                    && x.PolicyID == ShiftVarianceAdjustmentGuid
                    && x.Enabled);
        }

        /// <summary>
        /// Returns the Guid for the Policy Group that a shift is associated with
        /// Will return the first Policy Group for the shift if more than one found
        /// </summary>
        /// <param name="shiftGuid">The shift id</param>
        /// <param name="genericQueryRepository"></param>
        public static Guid GetShiftPolicyGroupGuid(Guid shiftGuid, GenericQueryRepository genericQueryRepository)
        {
            Guid policyGroupGuid = Guid.Empty;
            // If several policy groups are linked to the shift, which one comes first depends on
            // query order, as no ordering is applied.
            ShiftPolicyGroup shiftPolicyGroup = genericQueryRepository.GetAll<ShiftPolicyGroup>().FirstOrDefault(x=>x.ShiftGuid==shiftGuid);
            if(shiftPolicyGroup != null)
            {
                policyGroupGuid = shiftPolicyGroup.PolicyGroupGuid;
            }
            return policyGroupGuid;
        }

        /// <summary>
        /// Flattens a collection of PolicyGroupValues into a collection of ShiftVarianceAdjustmentRule
        /// PolicyGroupValues are a collection of all name/values in a given policy group while ShiftVarianceAdjustmentRules
        /// are grouped by named group
        /// </summary>
        /// <param name="policyGroupValues">The PolicyGroupValue collection to flatten</param>
        private static IEnumerable<ShiftVarianceAdjustmentRule> GetFlattenedRulesFor(IEnumerable<PolicyGroupValue> policyGroupValues)
        {
            // Each distinct NamedGroup becomes one rule; the guid is taken from the first value
            // because all values in a group are expected to share it.
            return policyGroupValues.GroupBy(x => x.NamedGroup).Select(group => new ShiftVarianceAdjustmentRule
            {
                PolicyGroupPolicyGuid = @group.First().PolicyGroupPolicyId,
                ShiftStartVarianceAfter = PolicyGroupValueOrEmptyString("ShiftStartVarianceAfter", group),
                ShiftStartVarianceBefore = PolicyGroupValueOrEmptyString("ShiftStartVarianceBefore", group),
                ShiftStopVarianceAfter = PolicyGroupValueOrEmptyString("ShiftStopVarianceAfter", group),
                ShiftStopVarianceBefore = PolicyGroupValueOrEmptyString("ShiftStopVarianceBefore", group)
            }).ToList();
        }

        /// <summary>
        /// For a given policy value name and a collection of policy group values, returns the value as a string
        /// if the value is not found an empty string is used instead
        /// </summary>
        /// <param name="valueName">The name of the policy group value to use</param>
        /// <param name="group"></param>
        private static string PolicyGroupValueOrEmptyString(string valueName, IEnumerable<PolicyGroupValue> group)
        {
            // SingleOrDefault throws if a named group holds the same value name twice.
            var policyGroupValue = group.SingleOrDefault(value => value.Name == valueName);
            // A missing setting becomes an empty string, not null, so consumers must treat empty
            // as not configured.
            return policyGroupValue != null ? policyGroupValue.Value : string.Empty;
        }
    }
}
