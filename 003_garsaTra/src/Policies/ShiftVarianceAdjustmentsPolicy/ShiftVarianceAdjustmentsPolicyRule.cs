/*
 * Defines the shift variance adjustments policy rule, identified by a fixed guid and a status mask
 * value, whose four variance settings are read and written through the base class indexer by name.
 * Calculate and ResetFor pass the employee and date range straight to the apply and unapply
 * behaviors given to the constructor, so the rule itself does no work on time records.
 */
using System;
using garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.Behavior;
using garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.Models;

namespace garsaTra.Policies.ShiftVarianceAdjustmentsPolicy
{
    public class ShiftVarianceAdjustmentsPolicyRule : PolicyRule<UI.ShiftVarianceAdjustmentsConfiguration>
    {
        private readonly ApplyShiftVarianceAdjustmentsPolicy _applyShiftVarianceAdjustmentsPolicy;
        private readonly UnapplyShiftVarianceAdjustmentsPolicy _unapplyShiftVarianceAdjustmentsPolicy;

        public ShiftVarianceAdjustmentsPolicyRule(ApplyShiftVarianceAdjustmentsPolicy applyShiftVarianceAdjustmentsPolicy, UnapplyShiftVarianceAdjustmentsPolicy unapplyShiftVarianceAdjustmentsPolicy)
        {
            _applyShiftVarianceAdjustmentsPolicy = applyShiftVarianceAdjustmentsPolicy;
            _unapplyShiftVarianceAdjustmentsPolicy = unapplyShiftVarianceAdjustmentsPolicy;
        }

        /// <summary>
        /// One guid backs both the instance RuleID override and the static RuleGuid, so code
        /// without a rule instance gets the same identifier.
        /// </summary>
        private static readonly Guid ShiftVarianceAdjustmentsGuid = new Guid("2969AE27-EE0B-41EC-AA6B-9E640A97A928");
        public override Guid RuleID
        {
            get { return ShiftVarianceAdjustmentsGuid; }
        }
        public static Guid RuleGuid
        {
            get { return ShiftVarianceAdjustmentsGuid; }
        }
        public override PolicyMask PolicyStatusMask
        {
            get { return PolicyMask.ShiftVarianceAdjustment; }
        }

        /// <summary>
        /// Each variance setting is stored as a string under a key equal to its property name, and
        /// a getter and setter must use the same key to see each other's value.
        /// </summary>
        public string ShiftStartVarianceBefore
        {
            get { return this["ShiftStartVarianceBefore"]; }
            set { this["ShiftStartVarianceBefore"] = value; }
        }
        public string ShiftStartVarianceAfter
        {
            get { return this["ShiftStartVarianceAfter"]; }
            set { this["ShiftStartVarianceAfter"] = value; }
        }
        public string ShiftStopVarianceBefore
        {
            get { return this["ShiftStopVarianceBefore"]; }
            set { this["ShiftStopVarianceBefore"] = value; }
        }
        public string ShiftStopVarianceAfter
        {
            get { return this["ShiftStopVarianceAfter"]; }
            set { this["ShiftStopVarianceAfter"] = value; }
        }

        public void Calculate(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            _applyShiftVarianceAdjustmentsPolicy.ToTimeRecordsWithWorkDatesWithin(employeeGuid, startDate, endDate);
        }

        public void ResetFor(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            _unapplyShiftVarianceAdjustmentsPolicy.ResetTimeRecordsWithWorkDatesWithin(employeeGuid, startDate, endDate);
        }
    }
}
