/*
 * Holds static hour arithmetic that turns a rounding target in minutes into OT1/OT2 deltas for an
 * adjustment record. IsAddingTime picks the direction.
 * CalculateOvertimeValueForAdjustmentTimeRecord either cancels all overtime or defers to
 * TimeAdjustmentValues. When subtracting, TimeAdjustmentValues takes time from OT2 first.
 * Otherwise it puts time into OT1 and spills any excess into OT2 once OT1 would pass the cap from
 * SetOtMax.
 */
using System;
using garsaTra.Policies.OvertimeRoundingPolicy.Models;

namespace garsaTra.Policies.OvertimeRoundingPolicy.Behavior
{
    public class OvertimeRoundingCalculations
    {
        /// <summary>
        /// True when the total is below the target; a 60-minute target with 0.75 hours gives true.
        /// </summary>
        public static bool IsAddingTime(decimal roundsToMinutes, TimeRecordTimeValues originalTimeRecordTimeValues)
        {
            return ((originalTimeRecordTimeValues.TotalOvertime < (roundsToMinutes/60)));
        }

        public static TimeRecordTimeValues CalculateOvertimeValueForAdjustmentTimeRecord(TimeRecordTimeValues originalTimeRecordTimeValues, DailyOvertimeValues dailyOvertimeValues, bool addingTime, decimal roundsToMinutes)
        {
            // This holds only when not adding and the total is at most the target, which means the
            // total equals the target; both OT buckets are then negated.
            if (CanRemoveAllOvertime(originalTimeRecordTimeValues, addingTime, roundsToMinutes))
                return new TimeRecordTimeValues {OT1 = -(originalTimeRecordTimeValues.OT1), OT2 = -(originalTimeRecordTimeValues.OT2)};

            return TimeAdjustmentValues(originalTimeRecordTimeValues, dailyOvertimeValues, addingTime,
                                     roundsToMinutes);
        }

        private static TimeRecordTimeValues TimeAdjustmentValues(TimeRecordTimeValues originalTimeRecordTimeValues, DailyOvertimeValues dailyOvertimeValues, bool addingTime, decimal roundsToMinutes)
        {
            // Positive when adding, negative when taking. For example, 30 minutes with 0.75 hours
            // of overtime gives -0.25.
            var totalAdjustmentHours = (roundsToMinutes / 60) - originalTimeRecordTimeValues.TotalOvertime;
            // The cap is computed before branching but is used only when there is no OT2.
            var otMax = SetOtMax(originalTimeRecordTimeValues, dailyOvertimeValues);

            var adjustmentTimeRecordTimeValues = new TimeRecordTimeValues();

            // When adding while OT2 exists, the whole shortfall goes to OT2 and the OT1 cap is not
            // checked.
            if (originalTimeRecordTimeValues.OT2 > 0) // Time on Ot2
            {
                if (IsSubtractingAndCanRemoveAllOt2(originalTimeRecordTimeValues, addingTime, totalAdjustmentHours)) // Total Ot Minutes To Remove or More than OT2 Minutes is OT2 only, Remove total Adjustment Minutes.
                    adjustmentTimeRecordTimeValues.OT2 = Math.Round(totalAdjustmentHours, 2);
                else if (addingTime) // OT2 exists but not exceeding roundsToMinutes and is adding time.
                    adjustmentTimeRecordTimeValues.OT2 = Math.Round(Math.Abs(totalAdjustmentHours), 2);
                else // Remove all OT2 time and remaining time from OT1
                {
                    // This branch runs when more must be removed than OT2 holds. With OT1 1.0, OT2
                    // 0.1 and a 30-minute target, the adjustment is -0.6, so OT2 gets -0.1 and OT1
                    // gets -0.5.
                    adjustmentTimeRecordTimeValues.OT2 = -originalTimeRecordTimeValues.OT2;
                    adjustmentTimeRecordTimeValues.OT1 = -Math.Round((Math.Abs(totalAdjustmentHours) - Math.Abs(adjustmentTimeRecordTimeValues.OT2)), 2);
                }
            }
            else if (AdjustmentOT1ExceedsOTMax(originalTimeRecordTimeValues, new TimeRecordTimeValues {OT1 = Math.Round(totalAdjustmentHours, 2)}, otMax))
            {
                // OT1 is filled up to the cap and the rest goes to OT2. With a cap of 2, OT1 1.75
                // and a 150-minute target, the adjustment is 0.75, so OT1 gets 0.25 and OT2 gets
                // 0.5.
                adjustmentTimeRecordTimeValues.OT1 = otMax - originalTimeRecordTimeValues.OT1;
                adjustmentTimeRecordTimeValues.OT2 = Math.Round((totalAdjustmentHours - Math.Abs(adjustmentTimeRecordTimeValues.OT1)), 2);
            }
            else
                adjustmentTimeRecordTimeValues.OT1 = Math.Round(totalAdjustmentHours, 2);

            return adjustmentTimeRecordTimeValues;
        }

        /// <summary>
        /// The cap is the daily OvertimeMax minus the day's Regular hours; for example, 10 and 8
        /// give 2. A RegularMax of 0 forces the cap to 0.
        /// </summary>
        private static decimal SetOtMax(TimeRecordTimeValues originalTimeRecordTimeValues, DailyOvertimeValues dailyOvertimeValues)
        {
            decimal otMax = 24; // Used when there are no daily regular and OT max values.

            if (dailyOvertimeValues != null)
            {
                if ((decimal)dailyOvertimeValues.RegularMax == 0)
                    otMax = 0;
                else
                    otMax = ((decimal)dailyOvertimeValues.OvertimeMax - originalTimeRecordTimeValues.Regular);
            }
            return otMax;
        }

        private static bool CanRemoveAllOvertime(TimeRecordTimeValues originalTimeRecordTimeValues, bool addingTime, decimal roundsToMinutes)
        {
            return (!(addingTime) && (originalTimeRecordTimeValues.TotalOvertime <= (roundsToMinutes) / 60));
        }

        private static bool AdjustmentOT1ExceedsOTMax(TimeRecordTimeValues originalTimeRecordTimeValues, TimeRecordTimeValues adjustmentOvertimeValues, decimal OTMax)
        {
            // A cap of zero or below disables the check, so OT1 then takes the whole adjustment.
            return ((OTMax > 0) && ((originalTimeRecordTimeValues.OT1) + (adjustmentOvertimeValues.OT1) > OTMax));
        }

        private static bool IsSubtractingAndCanRemoveAllOt2(TimeRecordTimeValues originalTimeRecordTimeValues, bool addingTime, decimal totalAdjustmentHours)
        {
            // With OT2 0.25 and an adjustment of -0.25, the removal fits in OT2, so only OT2
            // changes.
            return (!addingTime && ((originalTimeRecordTimeValues.OT2 >= Math.Abs(totalAdjustmentHours))));
        }

        /// <summary>
        /// Null gives 0. Values above 1 keep only their fractional part, so 2.25 gives 0.25, while
        /// 0.75 and exactly 1 come back unchanged.
        /// </summary>
        public static decimal GetMinutesFromFractionalTime(decimal? fractionalTime)
        {
            return fractionalTime > 1 ? fractionalTime.GetValueOrDefault() - (int)decimal.Truncate(fractionalTime.GetValueOrDefault()) : fractionalTime.GetValueOrDefault();
        }

    }

}
