/*
 * Rebalances overtime on time records. It first picks the records on work days whose total hours
 * exceed a threshold. It then works out how much OT1 and OT2 each record should carry, using a
 * ratio of weekly overtime to qualifying hours. Finally it rewrites the record's OT1, OT2 and
 * Regular values. ProportionalRebalancingRatio holds the weekly totals and a per-hour factor
 * capped at 1. Methods that consume qualifying hours share a ProportionalRebalancingRunningTotals
 * object, so their calls run in sequence and each call sees what earlier calls applied. Every
 * method here that changes overtime also recomputes Regular from hours worked.
 */
using System.Collections.Generic;
using System.Linq;

namespace garsaTra.Policies.OvertimeRebalancingPolicy.Behavior
{
    public static class OvertimeRebalancingHelper
    {
        /// <summary>
        /// Stores the value both as the live OT2 and as the rebalanced OT2 record, then re-derives
        /// Regular so the three buckets still add up to hours worked; the value is returned
        /// unchanged so callers can total what they allocated.
        /// </summary>
        public static decimal SetTimeRecordOt2Hours(TimeRecordToRebalance recordToAllocate, decimal allocationValue)
        {
            recordToAllocate.Ot2 = allocationValue;
            recordToAllocate.RebalancedOt2Value = allocationValue;
            SetTimeRecordRegularHours(recordToAllocate);
            return allocationValue;
        }

        public static void SetTimeRecordRegularHours(TimeRecordToRebalance recordToAllocate)
        {
            // The null-coalesce covers the whole subtraction, so a null HoursWorked, Ot1 or Ot2
            // yields 0. Example: 10 worked, Ot1 1.5, Ot2 0.5 gives 8.00.
            var newRegValue = decimal.Round(recordToAllocate.HoursWorked - (recordToAllocate.Ot1 + recordToAllocate.Ot2) ?? decimal.Zero, 2);
            // Overtime above hours worked would make Regular negative; it is floored at zero
            // instead.
            var checkedNewRegValue = newRegValue < decimal.Zero ? decimal.Zero : newRegValue;
            recordToAllocate.Regular = checkedNewRegValue;
        }

        /// <summary>
        /// Same as the OT2 setter but for OT1: live value, rebalanced value, then Regular
        /// re-derived from the new totals.
        /// </summary>
        public static decimal SetTimeRecordOt1Hours(TimeRecordToRebalance recordToAllocate, decimal allocationValue)
        {
            recordToAllocate.Ot1 = allocationValue;
            recordToAllocate.RebalancedOt1Value = allocationValue;
            SetTimeRecordRegularHours(recordToAllocate);
            return allocationValue;
        }

        public static void AdjustNonQualifiedTimeRecord(ProportionalRebalancingRatio ratio, TimeRecordToRebalance nonQulifiedTimeRecord)
        {
            // Both overtime buckets are cleared first, so the Regular computed below is just hours
            // worked rounded to two places, or zero if hours worked is null.
            nonQulifiedTimeRecord.Ot2 = 0;
            nonQulifiedTimeRecord.Ot1 = 0;
            nonQulifiedTimeRecord.Regular = decimal.Round(nonQulifiedTimeRecord.HoursWorked - (nonQulifiedTimeRecord.Ot1 + nonQulifiedTimeRecord.Ot2) ?? decimal.Zero, 2) < decimal.Zero
                                          ? decimal.Zero
                                          : decimal.Round(nonQulifiedTimeRecord.HoursWorked - (nonQulifiedTimeRecord.Ot1 + nonQulifiedTimeRecord.Ot2) ?? decimal.Zero, 2);
        }
        /// <summary>
        /// Strips overtime from a record only until the ratio's TotalQualifyingHours have been used
        /// up across the week. OT2 is drawn on before OT1. Example: qualifying 10, already applied
        /// 8, Ot2 3: 2 hours come off Ot2 (leaving 1), applied becomes 10, and Ot1 is left alone.
        /// </summary>
        public static void AdjustNonQualifiedTimeRecordForRatioOver1(ProportionalRebalancingRatio ratio, TimeRecordToRebalance nonQulifiedTimeRecord, ProportionalRebalancingRunningTotals runningTotals)
        {

            var weeklyOvertimeTotalAvailableToApplyToNonQualifiedTimeRecordForRatioOver1 =
                    WeeklyOvertimeTotalAvailableToApplyToNonQualifiedTimeRecordForRatioOver1(ratio,
                                                                                                 runningTotals.
                                                                                                     WeeklyQualifyingHoursAppliedTotal);
            // Nothing is taken when the running total has already reached or passed the qualifying
            // hours.
            if (weeklyOvertimeTotalAvailableToApplyToNonQualifiedTimeRecordForRatioOver1 > decimal.Zero)
            {
                // Takes the smaller of the record's OT2 and the hours still available. A null OT2
                // fails the comparison and contributes 0.
                var totalBeingAppliedToThisTimeRecord = nonQulifiedTimeRecord.Ot2 >=
                                                weeklyOvertimeTotalAvailableToApplyToNonQualifiedTimeRecordForRatioOver1
                                                    ? weeklyOvertimeTotalAvailableToApplyToNonQualifiedTimeRecordForRatioOver1
                                                    : nonQulifiedTimeRecord.Ot2 ?? decimal.Zero;
                var newOt2Value = decimal.Round((nonQulifiedTimeRecord.Ot2 - totalBeingAppliedToThisTimeRecord) ?? decimal.Zero,2);
                nonQulifiedTimeRecord.Ot2 = newOt2Value < decimal.Zero ? decimal.Zero : newOt2Value;
                // The shared running total grows by what this record gave up, so later records and
                // the OT1 step below see less available.
                runningTotals.WeeklyQualifyingHoursAppliedTotal += totalBeingAppliedToThisTimeRecord;
            }

            // Recomputed because the OT2 step may have consumed some or all of the remaining
            // qualifying hours.
            weeklyOvertimeTotalAvailableToApplyToNonQualifiedTimeRecordForRatioOver1 =
                    WeeklyOvertimeTotalAvailableToApplyToNonQualifiedTimeRecordForRatioOver1(ratio,
                                                                                                 runningTotals.
                                                                                                     WeeklyQualifyingHoursAppliedTotal);
            if (weeklyOvertimeTotalAvailableToApplyToNonQualifiedTimeRecordForRatioOver1 > decimal.Zero)
            {
                var totalBeingAppliedToThisTimeRecord = nonQulifiedTimeRecord.Ot1 >=
                                                weeklyOvertimeTotalAvailableToApplyToNonQualifiedTimeRecordForRatioOver1
                                                    ? weeklyOvertimeTotalAvailableToApplyToNonQualifiedTimeRecordForRatioOver1
                                                    : nonQulifiedTimeRecord.Ot1 ?? decimal.Zero;
                var newOt1Value = decimal.Round((nonQulifiedTimeRecord.Ot1 - totalBeingAppliedToThisTimeRecord) ?? decimal.Zero, 2);
                nonQulifiedTimeRecord.Ot1 = newOt1Value < decimal.Zero ? decimal.Zero : newOt1Value;
                runningTotals.WeeklyQualifyingHoursAppliedTotal += totalBeingAppliedToThisTimeRecord;
            }


            // Regular absorbs the hours removed from overtime, floored at zero like the other
            // setters.
            var newRegValue = decimal.Round((nonQulifiedTimeRecord.HoursWorked - (nonQulifiedTimeRecord.Ot1 + nonQulifiedTimeRecord.Ot2)) ?? decimal.Zero, 2);
            var checkedNewRegValue = newRegValue < decimal.Zero
                                          ? decimal.Zero
                                          : newRegValue;

            nonQulifiedTimeRecord.Regular = checkedNewRegValue;
        }
        static private decimal WeeklyOvertimeTotalAvailableToApplyToNonQualifiedTimeRecordForRatioOver1(ProportionalRebalancingRatio ratio, decimal runningWeeklyQualifyingHoursAppliedTotal)
        {
            // Can be zero or negative once the running total reaches the qualifying hours; callers
            // only act on a positive result.
            return ratio.TotalQualifyingHours - runningWeeklyQualifyingHoursAppliedTotal;
        }

        /// <summary>
        /// Get records whose work day has more total hours than the threshold.
        /// </summary>
        /// <param name="timeRecords"></param>
        /// <param name="thresholdValue"></param>
        /// <returns></returns>
        public static List<TimeRecordToRebalance> GetDaysAvailableForRebalancing(List<TimeRecordToRebalance> timeRecords, int thresholdValue)
        {
            // Nullable Sum skips null buckets, and the comparison is strict, so a day totalling
            // exactly the threshold is not included.
            var days = timeRecords.GroupBy(t => t.WorkDate).Select(g => new
            {
                WorkDay = g.Key,
                TotalHoursAboveThreshold = (g.Sum(tr => tr.Regular) + g.Sum(tr => tr.Ot1) + g.Sum(tr => tr.Ot2)) > thresholdValue,
                Records = g
            });

            // The join returns every record of each qualifying day, in the order the records
            // appear in the input list.
            return timeRecords.Join(days.Where(d => d.TotalHoursAboveThreshold), t => t.WorkDate, d => d.WorkDay, (t, d) => t).ToList();
        }

        /// <summary>
        /// Gets a list of time records that will need to be rebalanced based on the chosen allocation type. 
        /// </summary>
        /// <param name="timeRecords"></param>
        /// <param name="thresholdValue"></param>
        /// <param name="allocationType"></param>
        /// <returns></returns>
        public static List<TimeRecordToRebalance> GetTimeRecordsAvailableForRebalancing(List<TimeRecordToRebalance> timeRecords, int thresholdValue, int allocationType)
        {
            var timeRecordsAvalible = GetDaysAvailableForRebalancing(timeRecords, thresholdValue);
            var timeRecordsToUpdate = new List<TimeRecordToRebalance>();

            // Within each work date, records are walked in ascending OrderDate while adding up
            // their hours. A record is taken once the cumulative total passes the threshold,
            // including the one that crosses it. Example: threshold 8 with records of 5, 4 and 2
            // hours gives totals of 5, 9 and 11, so the last two are taken.
            if (allocationType == 0) // If we are using FIFO - First in first out then we need to sort the records and get the hours that are > the thresholdValue
            {
                // First order the data by order date and then group by work date
                foreach (var orderByWorkDate in timeRecordsAvalible
                                                                   .OrderByDescending(x => x.OrderDate)
                                                                   .GroupBy(d => d.WorkDate))
                {
                    // Create a running total so we can keep track of the aggreating hours and determine if the total is greater than the threshold for the day
                    decimal runnintTotal = new decimal();
                    foreach (var record in orderByWorkDate.OrderBy(x => x.OrderDate))
                    {
                        runnintTotal = runnintTotal + (record.Regular ?? decimal.Zero) + (record.Ot1 ?? decimal.Zero) + (record.Ot2 ?? decimal.Zero);
                        if (runnintTotal > thresholdValue)
                        {
                            timeRecordsToUpdate.Add(record);
                        }
                    }
                }
            }
            else // Otherwise we are using pp counts which means that we need to rebalance all of the records that are > thresholdValue
            {
                // Any non-zero allocationType returns every record on the over-threshold days.
                timeRecordsToUpdate = timeRecordsAvalible;
            }
            return timeRecordsToUpdate;

        }


        /// <summary>
        /// Scales the record's share of weekly overtime by the hours type's total and the ratio's
        /// PerHour. Example: 3 available hours, OT1 total 6, OT2 total 4, Overtime2, PerHour 0.5:
        /// 3/10 = 0.3, times 4 = 1.2, times 0.5 = 0.60. Decimal division throws
        /// DivideByZeroException when both overtime totals are zero.
        /// </summary>
        public static decimal GetTimeRecordAdjustmentValueForHoursType(ProportionalRebalancingRatio ratio, decimal timeRecordHoursAvailableForAllocation, HoursType hoursType, ProportionalRebalancingRunningTotals runningTotals)
        {
            //Get the share of the total ot1 and ot2 hours that this time record has available for allocation.
            var recordHoursTotalAboveThreshold = timeRecordHoursAvailableForAllocation / (ratio.TotalOt1Hours + ratio.TotalOt2Hours);
            // Get total hours for the type we are adjusting.
            var typeHoursTotal = hoursType == HoursType.Overtime2 ? ratio.TotalOt2Hours : ratio.TotalOt1Hours;
            // Now calculate this record's portion of the total for this type.
            var typePercentageOfThresholdTotal = recordHoursTotalAboveThreshold * typeHoursTotal;
            // Apply the ratio based on the percentage of the types threshold total.
            var adjustmentTotal = typePercentageOfThresholdTotal * ratio.PerHour;

            adjustmentTotal = decimal.Round(adjustmentTotal, 2);

            // When the raw ratio exceeded 1, PerHour is fixed at 1, so the result is instead
            // capped at the running weekly qualifying total.
            if (ratio.PerHourOver1 && adjustmentTotal > runningTotals.WeeklyQualifyingHoursTotal)
                adjustmentTotal = runningTotals.WeeklyQualifyingHoursTotal;

            return adjustmentTotal;
        }

    }

    /// <summary>
    /// Holds the weekly OT1, OT2 and qualifying totals together with the per-hour factor applied to
    /// each record's share.
    /// </summary>
    public class ProportionalRebalancingRatio
    {
        public decimal PerHour { get; set; }
        public decimal TotalOt1Hours { get; set; }
        public decimal TotalOt2Hours { get; set; }
        public decimal TotalQualifyingHours { get; set; }
        public bool PerHourOver1 { get; set; }
        /// <summary>
        /// The factor is overtime divided by qualifying hours, rounded to two places, and 0 when
        /// there are no qualifying hours. Example: 6 + 4 over 20 gives PerHour 0.50. Over 8 it
        /// gives 1.25, so PerHour becomes 1 and PerHourOver1 is set.
        /// </summary>
        public ProportionalRebalancingRatio(decimal totalOt1Hours, decimal totalOt2Hours, decimal totalQualifyingHours)
        {
            // Calcuate the ratio based on total ot1 and ot2 dividedby the total qualifying day.
            var qualifyingRatio = totalQualifyingHours == decimal.Zero ? decimal.Zero : decimal.Round((totalOt1Hours + totalOt2Hours) / totalQualifyingHours, 2);

            if (qualifyingRatio > decimal.One)
            {
                PerHour = decimal.One;
                PerHourOver1 = true;
            }
            else
            {
                PerHour = qualifyingRatio;
            }

            TotalOt1Hours = totalOt1Hours;
            TotalOt2Hours = totalOt2Hours;
            TotalQualifyingHours = totalQualifyingHours;

        }

    }
}
