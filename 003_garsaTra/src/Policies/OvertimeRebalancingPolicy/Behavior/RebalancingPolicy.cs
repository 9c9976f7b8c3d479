/*
 * Brings hour-type totals on a list of rebalanced time records back in line with the totals the
 * records had before the policy ran. Each TimeRecordToRebalance carries before-policy Regular, Ot1
 * and Ot2 snapshots next to its current values. The totals and differences are properties that
 * re-sum the list on every read, so they shrink as the adjust methods change records.
 * AdjustRoundingForRatioBelow1 subtracts fixed differences from records that have rebalanced
 * overtime. AdjustRundingForRatioOver1 works day by day, first on OT2, then on OT1, then on
 * regular hours. Both methods change the records in place and return the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace garsaTra.Policies.OvertimeRebalancingPolicy.Behavior
{
	using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
	public class RebalanceHoursTypeTotals
	{
		public List<TimeRecordToRebalance> TimeRecordsAfterPolicy;

		public RebalanceHoursTypeTotals( List<TimeRecordToRebalance> timeRecordsAfterPolicy )
		{
			this.TimeRecordsAfterPolicy = timeRecordsAfterPolicy;
		}

		public List<TimeRecordToRebalance> AdjustRoundingForRatioBelow1()
		{
			// These differences are taken once, before the loop, so the loop works down a local
			// remainder instead of re-reading the totals.
			var regularLeftForAdjustment = GetHoursTypeTotalsDifference( this.AfterPolicyRegularTotal, this.BeforePolicyRegularTotal );
			var overtime1LeftForAdjustment = GetHoursTypeTotalsDifference( this.AfterPolicyOt1Total, this.BeforePolicyOt1Total );
			var overtime2LeftForAdjustment = GetHoursTypeTotalsDifference( this.AfterPolicyOt2Total, this.BeforePolicyOt2Total );

			// Only records that received rebalanced overtime are touched, with the latest
			// OrderDate first.
			foreach ( var timeRecord in this.TimeRecordsAfterPolicy.Where( x => x.RebalancedOt1Value > 0 || x.RebalancedOt2Value > 0 ).OrderByDescending( x => x.OrderDate ) )
			{
				if ( regularLeftForAdjustment != 0 )
				{
					// A record larger than the remainder takes all of it; a smaller one is zeroed
					// and the rest carries over. For example, with 1.5 left and Regular values 1.0
					// then 2.0, the first record goes to 0 with 0.5 left, and the second goes to
					// 1.5. With a negative remainder, the first positive record takes it whole and
					// grows.
					if ( timeRecord.Regular != null && timeRecord.Regular > 0 && timeRecord.Regular > regularLeftForAdjustment )
					{
						timeRecord.Regular -= regularLeftForAdjustment;
						regularLeftForAdjustment = 0;
					}
					else if ( timeRecord.Regular != null && timeRecord.Regular > 0 )
					{
						regularLeftForAdjustment -= timeRecord.Regular.Value;
						timeRecord.Regular = 0;
					}
				}

				if ( overtime1LeftForAdjustment != 0 )
				{
					if ( timeRecord.Ot1 != null && timeRecord.Ot1 > 0 && timeRecord.Ot1 > overtime1LeftForAdjustment )
					{
						timeRecord.Ot1 -= overtime1LeftForAdjustment;
						overtime1LeftForAdjustment = 0;
					}
					else if ( timeRecord.Ot1 != null && timeRecord.Ot1 > 0 )
					{
						overtime1LeftForAdjustment -= timeRecord.Ot1.Value;
						timeRecord.Ot1 = 0;
					}
				}
				
				if ( overtime2LeftForAdjustment != 0 )
				{
					if ( timeRecord.Ot2 != null && timeRecord.Ot2 > 0 && timeRecord.Ot2 > overtime2LeftForAdjustment )
					{
						timeRecord.Ot2 -= overtime2LeftForAdjustment;
						overtime2LeftForAdjustment = 0;
					}
					else if ( timeRecord.Ot2 != null && timeRecord.Ot2 > 0 )
					{
						overtime2LeftForAdjustment -= timeRecord.Ot2.Value;
						timeRecord.Ot2 = 0;
					}
				}
			}

			return TimeRecordsAfterPolicy;
		}

		public List<TimeRecordToRebalance> AdjustRundingForRatioOver1()
		{
			// AfterPolicyOt2Difference re-sums the list on each read, so every check after an
			// update sees the new remainder and stops once it reaches zero.
			if ( AfterPolicyOt2Difference != 0 )
			{
				// Qualifying days are taken once, grouped by WorkDate, and visited latest day
				// first, latest OrderDate first within a day.
				foreach ( var timeRecords in this.GetQulifyingDaysWithBeforePolicyOvertimeHigherThenAfterPolicyOvertime( TimeRecordsAfterPolicy, HoursType.Overtime2 ).GroupBy( t => t.WorkDate ).OrderByDescending( d => d.Key ) )
				{
					if ( AfterPolicyOt2Difference != 0 )
					{
						foreach ( var timeRecord in timeRecords.OrderByDescending( t => t.OrderDate ) )
						{
							if ( AfterPolicyOt2Difference != 0 )
							{
								// For example, with Regular 2 and a difference of -0.5,
								// GetAdjustmentValue returns +0.5 and Ot2 grows by 0.5. A record
								// with no regular hours gets 0.
								timeRecord.Ot2 = ( timeRecord.Ot2 ?? 0 ) + GetAdjustmentValue( timeRecord.Regular ?? 0, AfterPolicyOt2Difference );
								OvertimeRebalancingHelper.SetTimeRecordRegularHours( timeRecord );
							}
						}
					}
				}
			}

			if ( AfterPolicyOt1Difference != 0 )
			{
				foreach ( var timeRecords in this.GetQulifyingDaysWithBeforePolicyOvertimeHigherThenAfterPolicyOvertime( TimeRecordsAfterPolicy, HoursType.Overtime ).GroupBy( t => t.WorkDate ).OrderByDescending( d => d.Key ) )
				{
					if ( AfterPolicyOt1Difference != 0 )
					{
						foreach ( var timeRecord in timeRecords.OrderByDescending( t => t.OrderDate ) )
						{
							if ( AfterPolicyOt1Difference != 0 )
							{
								timeRecord.Ot1 = ( timeRecord.Ot1 ?? 0 ) + GetAdjustmentValue( timeRecord.Regular ?? 0, AfterPolicyOt1Difference );
								OvertimeRebalancingHelper.SetTimeRecordRegularHours( timeRecord );
							}
						}
					}
				}
			}

			if ( AfterPolicyRegularDifference != 0 )
			{
				// Regular hours are reconciled last, after the OT2 and OT1 passes have changed the
				// records. The remainder is copied once and then worked down the same way as in
				// AdjustRoundingForRatioBelow1.
				var regularLeftForAdjustment = AfterPolicyRegularDifference;
				foreach ( var timeRecord in this.TimeRecordsAfterPolicy.Where( x => x.RebalancedOt1Value > 0 || x.RebalancedOt2Value > 0 ).OrderByDescending( x => x.OrderDate ) )
				{
					if ( regularLeftForAdjustment != 0 )
					{
						if ( timeRecord.Regular != null && timeRecord.Regular > 0 && timeRecord.Regular > regularLeftForAdjustment )
						{
							timeRecord.Regular -= regularLeftForAdjustment;
							regularLeftForAdjustment = 0;
						}
						else if ( timeRecord.Regular != null && timeRecord.Regular > 0 )
						{
							regularLeftForAdjustment -= timeRecord.Regular.Value;
							timeRecord.Regular = 0;
						}
					}
				}
			}

			return TimeRecordsAfterPolicy;
		}

		/// <summary>
		/// The size of the move is min(regularHours, |hoursTypeDifference|). It is negative only
		/// when both inputs are positive. For example, (3, 1) gives -1, (3, -1) gives +1, and (0.5,
		/// -2) gives +0.5.
		/// </summary>
		public decimal GetAdjustmentValue( decimal regularHours, decimal hoursTypeDifference )
		{
			return regularHours > 0 && hoursTypeDifference > 0
				? -( regularHours > Math.Abs( hoursTypeDifference ) ? Math.Abs( hoursTypeDifference ) : regularHours )
				: ( regularHours > Math.Abs( hoursTypeDifference ) ? Math.Abs( hoursTypeDifference ) : regularHours );
		}

		public List<TimeRecordToRebalance> GetQulifyingDaysWithBeforePolicyOvertimeHigherThenAfterPolicyOvertime( List<TimeRecordToRebalance> timeRecordsAfterPolicy, HoursType hoursType )
		{
			// Each WorkDate's current and before-policy totals per hour type are summed so that
			// days can be filtered by how their overtime moved.
			var deltaByDay = timeRecordsAfterPolicy.GroupBy( t => t.WorkDate )
												.Select( g =>
														new
														{
															WorkDay = g.Key,
															AfterOt2Total = g.Sum( tr => tr.Ot2 ),
															AfterOt1Total = g.Sum( tr => tr.Ot1 ),
															AfterRegularTotal = g.Sum( tr => tr.Regular ),
															BeforeOt2Total = g.Sum( tr => tr.BeforePolicyOt2 ),
															BeforeOt1Total = g.Sum( tr => tr.BeforePolicyOt1 ),
															BeforeRegularTotal = g.Sum( tr => tr.BeforePolicyRegular ),
															Group = g
														} );

			// Keeps the records whose day had more overtime of the chosen type before the policy
			// than now. The join returns the original record objects in list order, so changes to
			// them land in TimeRecordsAfterPolicy.
			return hoursType == HoursType.Overtime2
				? timeRecordsAfterPolicy.Join( deltaByDay.Where( d => d.BeforeOt2Total > d.AfterOt2Total && d.AfterOt2Total != null ), t => t.WorkDate, d => d.WorkDay, ( t, d ) => t ).ToList()
				: timeRecordsAfterPolicy.Join( deltaByDay.Where( d => d.BeforeOt1Total > d.AfterOt1Total && d.AfterOt1Total != null ), t => t.WorkDate, d => d.WorkDay, ( t, d ) => t ).ToList();
		}

		public decimal BeforePolicyRegularTotal
		{
			get { return TimeRecordsAfterPolicy.Sum( t => t.BeforePolicyRegular ); }
		}

		public decimal BeforePolicyOt1Total
		{
			get { return TimeRecordsAfterPolicy.Sum( t => t.BeforePolicyOt1 ); }
		}

		public decimal BeforePolicyOt2Total
		{
			get { return TimeRecordsAfterPolicy.Sum( t => t.BeforePolicyOt2 ); }
		}

		/// <summary>
		/// Current hour values are nullable; null entries are skipped in the sum, and ?? 0 turns a
		/// null result into zero.
		/// </summary>
		public decimal AfterPolicyRegularTotal
		{
			get { return TimeRecordsAfterPolicy.Sum( t => t.Regular ) ?? 0; }
		}

		public decimal AfterPolicyOt1Total
		{
			get { return TimeRecordsAfterPolicy.Sum( t => t.Ot1 ) ?? 0; }
		}

		public decimal AfterPolicyOt2Total
		{
			get { return TimeRecordsAfterPolicy.Sum( t => t.Ot2 ) ?? 0; }
		}

		public bool NeedsTotalHoursAdjustment
		{
			get { return AfterPolicyRegularDifference != 0 || AfterPolicyOt1Difference != 0 || AfterPolicyOt2Difference != 0; }
		}

		public decimal AfterPolicyRegularDifference
		{
			get { return GetHoursTypeTotalsDifference( this.AfterPolicyRegularTotal, this.BeforePolicyRegularTotal ); }
		}

		public decimal AfterPolicyOt1Difference
		{
			get { return GetHoursTypeTotalsDifference( this.AfterPolicyOt1Total, this.BeforePolicyOt1Total ); }
		}

		public decimal AfterPolicyOt2Difference
		{
			get { return GetHoursTypeTotalsDifference( this.AfterPolicyOt2Total, this.BeforePolicyOt2Total ); }
		}

		/// <summary>
		/// A positive result means more hours now than before the policy; a negative one means
		/// fewer.
		/// </summary>
		public decimal GetHoursTypeTotalsDifference( decimal after, decimal before )
		{
			return after - before;
		}
	}

	/// <summary>
	/// Extends the time record entity with the before-policy snapshots, the week number, hours
	/// worked and the rebalanced values used to pick records for adjustment.
	/// </summary>
	public class TimeRecordToRebalance : garsaTra.EntityFramework.Entities.TimeRecord
	{
		public decimal BeforePolicyRegular { get; set; }
		public decimal BeforePolicyOt1 { get; set; }
		public decimal BeforePolicyOt2 { get; set; }
		public int WeekNumber { get; set; }
		public decimal HoursWorked { get; set; }
		public decimal RebalancedRegularValue { get; set; }
		public decimal RebalancedOt1Value { get; set; }
		public decimal RebalancedOt2Value { get; set; }

		public override string ToString()
		{
			// The placeholder indexes do not follow the argument order. WorkDate is reduced to its
			// date part when it is set and printed as-is when it is null.
			return string.Format( "WorkDate: {0}, HoursWorked: {5}, OrderDate: {4}, Regular: {1}, OT1: {2}, OT2: {3}", WorkDate != null ? WorkDate.Value.Date : WorkDate, Regular, Ot1, Ot2, OrderDate, HoursWorked );
		}
	}
}
