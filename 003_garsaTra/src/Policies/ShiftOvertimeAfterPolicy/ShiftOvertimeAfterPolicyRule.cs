/*
 * Defines the overtime-after policy rule. It identifies itself by a fixed GUID and the
 * ShiftOvertimeAfter status mask, exposes four string settings stored under their own names
 * through the base class indexer, and hands calculation to the injected behaviour object.
 */
using System;
using garsaTra.Policies.ShiftOvertimeAfterPolicy.Behavior;
using garsaTra.Policies.ShiftOvertimeAfterPolicy.UI;

namespace garsaTra.Policies.ShiftOvertimeAfterPolicy
{
	public class ShiftOvertimeAfterPolicyRule : PolicyRule<ShiftOvertimeAfterConfig>
	{
		private readonly ApplyShiftOvertimeAfterPolicy _applyShiftOvertimeAfterPolicy;
		/// <summary>
		/// One GUID backs both the instance RuleID and the static RuleGuid, so code without an
		/// instance can match the same id.
		/// </summary>
		private static readonly Guid ShiftOvertimeAfterRuleGuid = new Guid("BCD9C7F4-8C5A-454D-B3D7-33927278F536");
	    public ShiftOvertimeAfterPolicyRule(ApplyShiftOvertimeAfterPolicy applyShiftOvertimeAfterPolicy) {
			_applyShiftOvertimeAfterPolicy = applyShiftOvertimeAfterPolicy;
		}



		public override Guid RuleID
		{
			get { return ShiftOvertimeAfterRuleGuid;}
		}

		public static Guid RuleGuid
		{
			get { return ShiftOvertimeAfterRuleGuid;}
		}

		public override PolicyMask PolicyStatusMask
		{
			get { return PolicyMask.ShiftOvertimeAfter; }
		}

		// Define User properties for use in OvertimeAfter Policy UI
		public string UseOT1
		{
			get { return this["UseOT1"]; }
			set { this["UseOT1"] = value; }
		}

		public string UseOT2
		{
			get { return this["UseOT2"]; }
			set { this["UseOT2"] = value; }
		}

		public string OT1After
		{
			get { return this["OT1After"]; }
			set { this["OT1After"] = value; }
		}

		public string OT2After
		{
			get { return this["OT2After"]; }
			set { this["OT2After"] = value; }
		}

        public void Calculate(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            // Only delegates, passing the employee and date range through unchanged.
            _applyShiftOvertimeAfterPolicy.ToTimeRecordsWithWorkDatesWithin(employeeGuid,  startDate, endDate);
        }
	}
}
