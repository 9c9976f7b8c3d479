/*
 * Applies and removes the callout policy for one employee over a date range, and holds that
 * policy's settings. Callout wraps a CalloutPolicyRule; each apply or unapply call sets the rule's
 * DisplayName and then hands the work to the injected ApplyCalloutPolicy or UnapplyCalloutPolicy
 * behavior. Any failure is logged and rethrown. The rule's settings are strings read and written
 * through the base PolicyRule indexer by key.
 */
using System;
using System.Data;
using garsaTra.Logging;
using garsaTra.Policies.CalloutPolicy.Behavior;
using garsaTra.Policies.CalloutPolicy.UI;

namespace garsaTra.Policies.CalloutPolicy
{
	/// <summary>
	/// Represents an instance of the Callout policy
	/// </summary>
	public class Callout
	{
		/// <summary>
		/// Every apply and unapply call on this Callout goes through this one rule instance and
		/// overwrites its DisplayName.
		/// </summary>
		private readonly CalloutPolicyRule _calloutPolicyRule;
		public string PolicyGroupIdColumn { get; set; }

		public Callout( CalloutPolicyRule calloutPolicyRule )
		{
			_calloutPolicyRule = calloutPolicyRule;
		}

		public void ApplyCalloutPolicy( Guid employeeGuid, DateTime startDate, DateTime endDate )
		{
			try
			{
				// DisplayName is assigned on every call, so the rule carries this name even if
				// other code changed it since the last call.
				_calloutPolicyRule.DisplayName = "Callout";
				_calloutPolicyRule.Calculate( employeeGuid, startDate, endDate );
			}
			catch ( Exception e )
			{
				Log.Error( "RoundingCalculator ApplyCalloutPolicy Error:" + e.Message, null );
				// The bare throw rethrows with the stack trace kept, so callers still see the
				// failure after it has been logged.
				throw;
			}
		}

		public void UnapplyCalloutPolicy( Guid employeeGuid, DateTime startDate, DateTime endDate )
		{
			try
			{
				_calloutPolicyRule.DisplayName = "Callout";
				_calloutPolicyRule.ResetFor( employeeGuid, startDate, endDate );
			}
			catch ( Exception e )
			{
				Log.Error( "RoundingCalculator UnapplyCalloutPolicy Error:" + e.Message, null );
				throw;
			}
		}
	}
	/// <summary>
	/// Rule for dealing with policy logic
	/// </summary>
	public class CalloutPolicyRule : PolicyRule<CalloutConfiguration>
	{
		/// <summary>
		/// A fixed identifier exposed twice: through the RuleID override on an instance, and
		/// through the static RuleGuid when no instance is at hand.
		/// </summary>
		private static readonly Guid CalloutPolicyGuid = Guid.Parse( "D546BF52-CCAC-4093-86C2-F60C203622A6" );
		private readonly ApplyCalloutPolicy _applyCalloutPolicy;
		private readonly UnapplyCalloutPolicy _unapplyCalloutPolicy;

		public CalloutPolicyRule( ApplyCalloutPolicy applyCalloutPolicy, UnapplyCalloutPolicy unapplyCalloutPolicy )
		{
			_applyCalloutPolicy = applyCalloutPolicy;
			_unapplyCalloutPolicy = unapplyCalloutPolicy;
		}

		public override Guid RuleID { get { return CalloutPolicyGuid; } }
		public static Guid RuleGuid { get { return CalloutPolicyGuid; } }
		public override PolicyMask PolicyStatusMask { get { return PolicyMask.Callout; } }

		/// <summary>
		/// The key here is "CostCodeGuid", not the property name, so any code that reads this
		/// setting directly by key must use that string.
		/// </summary>
		public string CostCode
		{
			get { return this["CostCodeGuid"]; }
			set { this["CostCodeGuid"] = value; }
		}

		public string StandardPayCode
		{
			get { return this["StandardPayCodeGuid"]; }
			set { this["StandardPayCodeGuid"] = value; }
		}

		/// <summary>
		/// Rates and minimum hours are stored as strings; this class does no parsing, so every
		/// reader must convert them.
		/// </summary>
		public string StandardRate
		{
			get { return this["StandardRate"]; }
			set { this["StandardRate"] = value; }
		}

		public string StandardMinimumHours
		{
			get { return this["StandardMinimumHours"]; }
			set { this["StandardMinimumHours"] = value; }
		}

		public string SpecialStartTime
		{
			get { return this["SpecialStartTime"]; }
			set { this["SpecialStartTime"] = value; }
		}

		public string SpecialEndTime
		{
			get { return this["SpecialEndTime"]; }
			set { this["SpecialEndTime"] = value; }
		}

		public string SpecialPayCodeGuid
		{
			get { return this["SpecialPayCodeGuid"]; }
			set { this["SpecialPayCodeGuid"] = value; }
		}

		public string SpecialRate
		{
			get { return this["SpecialRate"]; }
			set { this["SpecialRate"] = value; }
		}

		public string SpecialMinimumHours
		{
			get { return this["SpecialMinimumHours"]; }
			set { this["SpecialMinimumHours"] = value; }
		}

		/// <summary>
		/// Calculate only delegates to the apply behavior with the same employee and range; it
		/// holds no logic of its own.
		/// </summary>
		public void Calculate( Guid employeeGuid, DateTime startDate, DateTime endDate )
		{
			_applyCalloutPolicy.ToTimeRecordsWithWorkDatesWithin( employeeGuid, startDate, endDate );
		}

		/// <summary>
		/// Reverses Calculate by passing the same employee and range to the unapply behavior.
		/// </summary>
		public void ResetFor( Guid employeeGuid, DateTime startDate, DateTime endDate )
		{
			_unapplyCalloutPolicy.ResetTimeRecordsWithWorkDatesWithin( employeeGuid, startDate, endDate );
		}
	}
}
