/*
 * Runs through one day's time records and looks up the callout rule for each record's shift and
 * activity. Where a rule applies, it takes either the scheduled-shift values or the off-shift
 * values, depending on when the record starts: a minimum, a rate and a pay code. If the record's
 * total falls short of that minimum, an adjustment record is built for the difference. Every
 * matched original is also rewritten in place: its whole total goes into the column named by the
 * rate, and its pay code is set. The adjustments are returned, not stored; the caller adds and
 * saves them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;

namespace garsaTra.Policies.CalloutPolicy.Behavior
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    public class CreateCalloutAdjustmentTimeRecords
    {
        /// <summary>
        /// Rule rates are compared against these exact strings. A rate that matches none of them
        /// leaves Regular, Ot1 and Ot2 all at zero on the original.
        /// </summary>
        public const string RegularTimeType = "Regular";
        public const string OvertimeTimeType = "Overtime";
        public const string DoubletimeTimeType = "Double Time";

        private GetCalloutPolicyRule _getCalloutRule;

        public CreateCalloutAdjustmentTimeRecords(GetCalloutPolicyRule getCalloutRule)
        {
            _getCalloutRule = getCalloutRule;
        }

        public IEnumerable<TimeRecord> CreateAdjustmentTimeRecordsforDate(List<TimeRecord> recordsForDate,
            GenericQueryRepository genericQueryRepository)
        {
            var adjustmentTimeRecords = new List<TimeRecord>();

            foreach (var timeRecord in recordsForDate)
            {
                // Shift, cost code and start time come from each record, so every record is
                // matched and classed on its own.
                var shiftGuid = timeRecord.ShiftGuid.GetValueOrDefault();
                var costCode = timeRecord.ActivityGuid.GetValueOrDefault();
                var timeRecordStart = timeRecord.StartDate.GetValueOrDefault();

                var matchingRule = _getCalloutRule.For(shiftGuid, costCode, genericQueryRepository);
                // Records with no rule, or whose rule lacks either minimum, get no adjustment and
                // are left unchanged.
                if (!HasMatchingRuleAndRoundsToValue(matchingRule)) continue;

                var timeRecordValues = new TimeRecordTimeValues();
                timeRecordValues += new TimeRecordTimeValues(timeRecord);

                // The stored minimum is divided by 60, so a value of "240" gives 4. Text that is
                // not a number makes decimal.Parse throw.
                var minimumHours = decimal.Parse(matchingRule.ScheduledShiftMinimumHours)/60;
                var timeType = matchingRule.ScheduledShiftRate;
                var payCodeGuid = matchingRule.ScheduledShiftPayCodeGuid;

                // The off-shift values replace the scheduled ones only when the record's start
                // falls inside the off-shift window.
                if (IsOffShift(timeRecordStart, matchingRule, genericQueryRepository))
                {
                    minimumHours = decimal.Parse(matchingRule.OffShiftMinimumHours)/60;
                    timeType = matchingRule.OffShiftRate;
                    payCodeGuid = matchingRule.OffShiftPayCodeGuid;
                }

                // For example, a minimum of 4 and a total of 2.5 give a 1.5 adjustment. A total
                // equal to or above the minimum gets none.
                if (timeRecordValues.Total < minimumHours)
                {
                    var adjustmentTotalHours = CalloutCalculations.CalculateValuesForAdjustmentTimeRecord(timeRecordValues.Total,
                        minimumHours);

                    adjustmentTimeRecords.Add(NewCalloutTimeRecord(adjustmentTotalHours, timeRecord, timeType, payCodeGuid));
                }
                // This runs for every matched record, whether or not an adjustment was created.
                MoveOriginalTimeRecordsTimeToAppropriateType(timeRecord, timeRecordValues.Total, timeType);
                SetOriginalTimeRecordPayCode(timeRecord, payCodeGuid);
            }

            return adjustmentTimeRecords;
        }

        private static void SetOriginalTimeRecordPayCode(TimeRecord timeRecord, Guid payCodeGuid)
        {
            timeRecord.PayCodeGuid = payCodeGuid;
        }

        private void MoveOriginalTimeRecordsTimeToAppropriateType(TimeRecord timeRecord, decimal originalTotalHours,
            string timeType)
        {
            // Only the column named by the rate keeps the total, and the other two are set to
            // zero, so any earlier split across columns is replaced.
            timeRecord.Regular = timeType == RegularTimeType ? originalTotalHours : 0;
            timeRecord.Ot1 = timeType == OvertimeTimeType ? originalTotalHours : 0;
            timeRecord.Ot2 = timeType == DoubletimeTimeType ? originalTotalHours : 0;
        }

        /// <summary>
        /// Both window ends are built on the record's start date from the time of day in the rule's
        /// text. HasMatchingRuleAndRoundsToValue does not check these fields, so empty or
        /// unreadable text makes DateTime.Parse throw.
        /// </summary>
        private bool IsOffShift(DateTime timeRecordStart, Models.CalloutRule matchingRule,
            GenericQueryRepository genericQueryRepository)
        {
            var callOutStartToday = timeRecordStart.Date;
            callOutStartToday = callOutStartToday.Add(DateTime.Parse(matchingRule.OffShiftStart).TimeOfDay);

            var calloutEndToday = timeRecordStart.Date;
            calloutEndToday = calloutEndToday.Add(DateTime.Parse(matchingRule.OffShiftEnd).TimeOfDay);

            // An end before the start means the window wraps midnight. For 22:00 to 06:00, a start
            // at 03:00 is at or before 06:00 and returns true. Otherwise the end moves to 06:00
            // the next day, and a start at 23:00 then matches.
            if (calloutEndToday < callOutStartToday)
            {
                if (timeRecordStart <= calloutEndToday) return true;
                calloutEndToday = calloutEndToday.AddHours(24);
            }

            // Both ends are inclusive. Starts after midnight but before the window's end are
            // caught by the window that began on the previous day.
            if (timeRecordStart >= callOutStartToday && timeRecordStart <= calloutEndToday) return true;
            return false;
        }

        private static TimeRecord NewCalloutTimeRecord(decimal adjustmentTotalHours, TimeRecord timeRecord,
            string timeType, Guid payCodeGuid)
        {
            return TimeRecordBuilder.NewCalloutAdjustmentTimeRecord(adjustmentTotalHours, timeRecord, timeType, payCodeGuid);
        }

        /// <summary>
        /// Only the two minimums are required, since one of them is parsed as a number later;
        /// rates, times and pay codes are not checked.
        /// </summary>
        private static bool HasMatchingRuleAndRoundsToValue(Models.CalloutRule matchingRule)
        {
            return matchingRule != null
                && !string.IsNullOrEmpty(matchingRule.OffShiftMinimumHours)
                && !string.IsNullOrEmpty(matchingRule.ScheduledShiftMinimumHours);
        }
    }
}
