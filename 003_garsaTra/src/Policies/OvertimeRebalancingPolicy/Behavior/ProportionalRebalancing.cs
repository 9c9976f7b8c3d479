/*
 * Redistributes overtime across a set of time records, week by week, in proportion to the hours
 * each day has above a daily threshold. For loads the threshold and allocation model from the
 * rule, then RebalanceTimeRecords walks the weeks in ascending order. For each week that has OT,
 * GetRatio totals OT1, OT2 and qualifying hours, and RebalanceWeek rewrites the records one day at
 * a time in date order. Inside a day, RebalanceTimeRecord fills OT2 before OT1 and counts down
 * running totals shared across the whole week. A rounding pass then corrects the week's totals.
 * Records are changed in place, and the caller's list is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.Logging.Annotations;
using garsaTra.Policies.OvertimeRebalancingPolicy.Models;


namespace garsaTra.Policies.OvertimeRebalancingPolicy.Behavior
{
	using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
	public class ProportionalRebalancing
	{
		[UsedImplicitly] private OvertimeRebalancingRuleValues _policyRuleValues;
		private OvertimeRebalancingRule _policyRule;
		/// <summary>
		/// Whole-number threshold set by For. It stays 0 if RebalanceTimeRecords is called before
		/// For.
		/// </summary>
		private int _threshold;
		/// <summary>
		/// Allocation model set by For. Value 1 lets a day that is over the threshold offer all of
		/// its hours; other values offer only the hours above the threshold.
		/// </summary>
		private int _allocationModel;

		/// <summary>
		/// Set once any week is rebalanced and never cleared here, so it stays true across later
		/// calls on the same instance.
		/// </summary>
		public bool Applied { get; set; }

		public List<TimeRecordToRebalance> For(Guid employeeGuid, OvertimeRebalancingRule policyRule, List<TimeRecordToRebalance> timeRecords)
		{
			_policyRuleValues = new OvertimeRebalancingRuleValues();
			_policyRule = policyRule;
			// Whole-number division, so a value of 450 becomes 7.
			_threshold = _policyRuleValues.GetThresholdValue(_policyRule.OvertimeRebalancingThreshold) / 60;
			_allocationModel = _policyRuleValues.GetTimeAllocationModelValue(_policyRule.OvertimeRebalancingTimeAllocationModel);
			return RebalanceTimeRecords(timeRecords);
		}

		public List<TimeRecordToRebalance> RebalanceTimeRecords(List<TimeRecordToRebalance> timeRecords)
		{
			// The filter keeps records whose TimeSpan has a value, whatever that value is.
			// Filtered-out records are left untouched but stay in the returned list.
			var onlyTimeRecordsWithTotalHoursGreaterThanZero = timeRecords.Where(x => x.TimeSpan.HasValue);

			foreach (var week in onlyTimeRecordsWithTotalHoursGreaterThanZero.GroupBy(x => x.WeekNumber).OrderBy(w => w.Key))
			{
				var currentWeeksTimeRecords = week.ToList();
				// skip weeks where there are no OT hours that can be used for rebalancing
				if (!week.Any(x => x.Ot1 > 0 || x.Ot2 > 0)) continue;

				var daysAvailableForRebalancing = OvertimeRebalancingHelper.GetDaysAvailableForRebalancing(currentWeeksTimeRecords, _threshold);

				// The ratio is built from the week's records that passed the filter, with the same
				// threshold and model used for allocation.
				var proportionRatio = GetRatio(currentWeeksTimeRecords, _threshold, _allocationModel);

				// skip weeks where there are no OT days that can be used for rebalancing
				if (!daysAvailableForRebalancing.Any() || proportionRatio.PerHour == 0) continue;

				// Changes the records in currentWeeksTimeRecords. They are the same objects held
				// in timeRecords, so the returned list reflects the changes.
				RebalanceWeek(currentWeeksTimeRecords, proportionRatio);

				// Allocated values can leave the week's hour-type totals off. This pass checks for
				// that and corrects in the direction the ratio implies.
				var rounding = new RebalanceHoursTypeTotals(currentWeeksTimeRecords);

				if (rounding.NeedsTotalHoursAdjustment)
					// Ratio is > 1. OT hours are too Low
					if (proportionRatio.PerHourOver1)
						rounding.AdjustRundingForRatioOver1();
					else { /* Ratio is < 1. OT hours are too High */
						rounding.AdjustRoundingForRatioBelow1();
					}

				if (!Applied)
					Applied = true;
			}
			return timeRecords;
		}

		private void RebalanceWeek(IEnumerable<TimeRecordToRebalance> week, ProportionalRebalancingRatio ratio)
		{
			var runningTotals = new ProportionalRebalancingRunningTotals
			{
				Ot2Total = ratio.TotalOt2Hours,
				Ot1Total = ratio.TotalOt1Hours,
				WeeklyOt1AppliedTotal = 0,
				WeeklyOt2AppliedTotal = 0,
				WeeklyQualifyingHoursTotal = ratio.TotalQualifyingHours,
				WeeklyQualifyingHoursAppliedTotal = 0
			};

			// Days run in date order because the weekly running totals are consumed by earlier
			// days first.
			foreach (var day in week.GroupBy(t => t.WorkDate).OrderBy(d => d.Key))
			{
				var timeRecordsForDay = day.ToList();
				// Can be zero or negative when the day is at or under the threshold, which sends
				// every record of the day to the non-qualified branch.
				var dailyHoursAvailableForAllocation = GetDailyHoursAvailableForAllocation(timeRecordsForDay, _allocationModel, _threshold);

				// Only the daily applied counters are reset here; the weekly counters carry across
				// days.
				runningTotals.DailyOt1AppliedTotal = 0;
				runningTotals.DailyOt2AppliedTotal = 0;

				if (dailyHoursAvailableForAllocation > 0)
				{
					var qualifyingTimeRecords = OvertimeRebalancingHelper.GetTimeRecordsAvailableForRebalancing(timeRecordsForDay, _threshold, _allocationModel);

					// Latest records by OrderDate are filled first, so earlier records of a day
					// receive allocation only if daily hours remain.
					foreach (var timeRecord in day.OrderByDescending(t => t.OrderDate))
					{
						//are there hours left to allocate today and is the time record qualified for allocation?
						if (dailyHoursAvailableForAllocation > 0 && qualifyingTimeRecords.Contains(timeRecord))
						{
							if (runningTotals.WeeklyQualifyingHoursTotal > 0)
							{
								var allocatedOt2Hours = RebalanceTimeRecord(ratio, timeRecord, dailyHoursAvailableForAllocation, runningTotals);

								// The value subtracted is the record's capacity (at most the
								// remaining daily hours), not the OT actually set, so the daily
								// pool never goes below zero.
								dailyHoursAvailableForAllocation -= allocatedOt2Hours;

							}
							else
							{
								// The week's qualifying hours are used up, so a qualifying record
								// is treated like a non-qualifying one with the over-1 adjustment.
								OvertimeRebalancingHelper.AdjustNonQualifiedTimeRecordForRatioOver1(ratio, timeRecord, runningTotals);
							}
						}
						else /* the qualifying time records are depleted or this record is not eligible for rebalancing */
						{
							if (ratio.PerHourOver1)
							{
								OvertimeRebalancingHelper.AdjustNonQualifiedTimeRecordForRatioOver1(ratio, timeRecord, runningTotals);
							}
							else
							{
								OvertimeRebalancingHelper.AdjustNonQualifiedTimeRecord(ratio, timeRecord);
							}
						}
					}
				}
				else
				{
					foreach (var timeRecord in day)
					{
						if (ratio.PerHourOver1)
						{
							OvertimeRebalancingHelper.AdjustNonQualifiedTimeRecordForRatioOver1(ratio, timeRecord, runningTotals);
						}
						else
						{
							OvertimeRebalancingHelper.AdjustNonQualifiedTimeRecord(ratio, timeRecord);
						}
					}
				}
			}
		}

		/// <summary>
		/// Picks the qualifying record with the latest OrderDate. Last throws
		/// InvalidOperationException when no record qualifies.
		/// </summary>
		public static TimeRecordToRebalance GetTheLastTimeRecordInTheWeek(IEnumerable<TimeRecordToRebalance> week, int threshold, int allocationModel)
		{
			return OvertimeRebalancingHelper.GetTimeRecordsAvailableForRebalancing(week.ToList(), threshold, allocationModel)
				.OrderBy(x => x.OrderDate).Last();
		}

		public static decimal RebalanceTimeRecord(
			ProportionalRebalancingRatio ratio,
			TimeRecordToRebalance timeRecord,
			decimal dailyHoursAvailableForAllocation,
			ProportionalRebalancingRunningTotals runningTotals)
		{

			// Capacity is the smaller of the record's total hours and the remaining daily hours.
			var timeRecordHoursAvailableForAllocation = GetTimeRecordHoursAvailableForAllocation(timeRecord, dailyHoursAvailableForAllocation);

			// OT2 is placed before OT1. Because placing OT2 reduces WeeklyQualifyingHoursTotal,
			// OT1 is skipped when that total drops to zero or below.
			if (runningTotals.Ot2Total > 0 && dailyHoursAvailableForAllocation > 0 && runningTotals.WeeklyQualifyingHoursTotal > 0)
			{
				var allocatedOt2ToThisTimeRecord = OvertimeRebalancingHelper.GetTimeRecordAdjustmentValueForHoursType(
					ratio,
					timeRecordHoursAvailableForAllocation,
					HoursType.Overtime2,
					runningTotals);

				OvertimeRebalancingHelper.SetTimeRecordOt2Hours(timeRecord, allocatedOt2ToThisTimeRecord);

				runningTotals.Ot2Total -= allocatedOt2ToThisTimeRecord;
				// The applied counters keep only the whole part (for example 2.75 adds 2), while
				// the remaining totals subtract the full decimal value.
				runningTotals.WeeklyOt2AppliedTotal += (int)allocatedOt2ToThisTimeRecord;
				runningTotals.DailyOt2AppliedTotal += (int)allocatedOt2ToThisTimeRecord;
				runningTotals.WeeklyQualifyingHoursTotal -= allocatedOt2ToThisTimeRecord;
			}

			if (runningTotals.Ot1Total > 0 && dailyHoursAvailableForAllocation > 0 && runningTotals.WeeklyQualifyingHoursTotal > 0)
			{
				var allocatedOt1ToThisTimeRecord = OvertimeRebalancingHelper.GetTimeRecordAdjustmentValueForHoursType(
					ratio,
					timeRecordHoursAvailableForAllocation,
					HoursType.Overtime,
					runningTotals);

				OvertimeRebalancingHelper.SetTimeRecordOt1Hours(timeRecord, allocatedOt1ToThisTimeRecord);

				runningTotals.Ot1Total -= allocatedOt1ToThisTimeRecord;
				runningTotals.WeeklyOt1AppliedTotal += (int)allocatedOt1ToThisTimeRecord;
				runningTotals.DailyOt1AppliedTotal += (int)allocatedOt1ToThisTimeRecord;
				runningTotals.WeeklyQualifyingHoursTotal -= allocatedOt1ToThisTimeRecord;
			}

			// Returns the capacity even when nothing was allocated because the OT totals were
			// already exhausted.
			return timeRecordHoursAvailableForAllocation;
		}

		private decimal GetDailyHoursAvailableForAllocation(IEnumerable<TimeRecord> day, int allocationModel, int threshold)
		{
			var dayList = day as IList<TimeRecord> ?? day.ToList();
			var regularTotal = dayList.Sum(t => t.Regular) ?? 0;
			var ot1Total = dayList.Sum(t => t.Ot1) ?? 0;
			var ot2Total = dayList.Sum(t => t.Ot2) ?? 0;
			// With a threshold of 8, a 10-hour day gives 2 and a 6-hour day gives -2.
			var dailyOverThresholdHours = regularTotal + ot1Total + ot2Total - threshold;
			// Under model 1, the 10-hour day offers all 10 hours. A day at or under the threshold
			// keeps its zero or negative value.
			if (dailyOverThresholdHours > 0 && allocationModel == 1)
			{
				dailyOverThresholdHours = regularTotal + ot1Total + ot2Total;
			}
			return dailyOverThresholdHours;
		}

		public static decimal GetTimeRecordHoursAvailableForAllocation(TimeRecord timeRecord, decimal dailyOverThresholdHours)
		{
			var regularHours = timeRecord.Regular ?? 0;
			var ot1Hours = timeRecord.Ot1 ?? 0;
			var ot2Hours = timeRecord.Ot2 ?? 0;
			var timeRecordTotalHours = regularHours + ot1Hours + ot2Hours;

			// A 5-hour record with 2 daily hours left yields 2; a 1-hour record yields 1.
			if (timeRecordTotalHours >= dailyOverThresholdHours) return dailyOverThresholdHours;

			return timeRecordTotalHours;
		}

		public ProportionalRebalancingRatio GetRatio(List<TimeRecordToRebalance> daysToRebalance, int threshold, int allocationType)
		{
			/* Summary hours before redistribution */
			var totalOt1Hours = daysToRebalance.Sum(t => t.Ot1) ?? 0;
			var totalOt2Hours = daysToRebalance.Sum(t => t.Ot2) ?? 0;

			/* Daily summary hours before redistribution */
			var summaryByDay = daysToRebalance
				.GroupBy(d => d.WorkDate)
				.Select(g => new { g.Key, TotalHoursAboveThreshod = Math.Max(0, (g.Sum(tr => tr.Regular) ?? 0) + (g.Sum(tr => tr.Ot1) ?? 0) + (g.Sum(tr => tr.Ot2) ?? 0) - threshold), TotalHours = ((g.Sum(tr => tr.Regular) ?? 0) + (g.Sum(tr => tr.Ot1) ?? 0) + (g.Sum(tr => tr.Ot2) ?? 0)) })
				.ToList();

			// With a threshold of 8 and days of 10 and 6 hours, model 0 counts 2 hours and any
			// other model counts 10, the full hours of each day over the threshold.
			var totalQualifyingHours = allocationType == 0
				? summaryByDay.Sum(d => d.TotalHoursAboveThreshod)
				: summaryByDay.Where(x => x.TotalHoursAboveThreshod > 0).Sum(d => d.TotalHours);

			return new ProportionalRebalancingRatio(totalOt1Hours, totalOt2Hours, totalQualifyingHours);
		}
	}
}
