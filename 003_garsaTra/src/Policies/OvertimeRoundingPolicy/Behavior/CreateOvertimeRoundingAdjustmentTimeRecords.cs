/*
 * Builds at most one overtime-rounding adjustment record for one day of one employee's records.
 * The day's values are summed, and GetOvertimeRoundingRule picks the rule whose range holds the
 * total overtime. When that rule's RoundsTo target differs from the total,
 * OvertimeRoundingCalculations works out the direction and the OT1/OT2 split. The split respects
 * the employee's daily overtime limits when a daily overtime policy exists. TimeRecordBuilder then
 * makes the record from the last input record.
 */
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies.OvertimeRoundingPolicy.Behavior;
using garsaTra.Policies.OvertimeRoundingPolicy.Models;

namespace garsaTra.Policies.OvertimeRoundingPolicy.Behavior
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    public class CreateOvertimeRoundingAdjustmentTimeRecords
    {
        private GetOvertimeRoundingRule _getOvertimeRoundingRule;

        public CreateOvertimeRoundingAdjustmentTimeRecords(GetOvertimeRoundingRule getOvertimeRoundingRule)
        {
            _getOvertimeRoundingRule = getOvertimeRoundingRule;
        }

        /// <summary>
        /// Requires a non-empty list; the employee is taken from the first record, so all records
        /// should share one EmployeeGuid.
        /// </summary>
        public IEnumerable<TimeRecord> ForDate(List<TimeRecord> recordsForDate, GenericQueryRepository genericQueryRepository)
        {
            var overtimeRoundingTimeRecords = new List<TimeRecord>();
            var timeRecordTimeValues = new TimeRecordTimeValues();
            var employeeGuid = recordsForDate.First().EmployeeGuid;

            // Accumulates the day's time values through the type's + operator, starting from an
            // empty instance.
            foreach (var timeRecord in recordsForDate)
                timeRecordTimeValues += new TimeRecordTimeValues(timeRecord);

            var matchingRule = _getOvertimeRoundingRule.For(timeRecordTimeValues, employeeGuid, genericQueryRepository);

            if (HasMatchingRuleAndRoundsToValue(matchingRule))
            {
                // RoundsTo holds minutes as text; decimal.Parse throws on non-numeric text.
                var roundsToMinutes = decimal.Parse(matchingRule.RoundsTo);
                // The comparison is in hours: a target of 60 and 1.00 overtime hours produces no
                // record, while 0.75 hours does.
                if ((roundsToMinutes / 60) != timeRecordTimeValues.TotalOvertime)
                {
                    var dailyOvertimePolicyGroupPolicy = OvertimeRoundingPolicyHelper.GetDailyOvertimePolicyGroupPolicy(SharedPolicyBehavior.GetEmployeePolicyGroupGuid(employeeGuid, genericQueryRepository), genericQueryRepository);
                    DailyOvertimeValues dailyOvertimeValues = null;
                    
                    // Without a daily overtime policy, dailyOvertimeValues stays null and SetOtMax
                    // falls back to a 24-hour cap.
                    if (dailyOvertimePolicyGroupPolicy != null)
                        dailyOvertimeValues = OvertimeRoundingPolicyHelper.GetFlattenedDailyOvertimeValuesFor(dailyOvertimePolicyGroupPolicy.PolicyGroupValues.ToList());

                    var addingTime = OvertimeRoundingCalculations.IsAddingTime(roundsToMinutes, timeRecordTimeValues);
                    var adjustmentTimeRecordTimeValues = OvertimeRoundingCalculations.CalculateOvertimeValueForAdjustmentTimeRecord(timeRecordTimeValues, dailyOvertimeValues, addingTime, roundsToMinutes);

                    // The last record of the day supplies the employee and date context for the
                    // new adjustment record.
                    overtimeRoundingTimeRecords.Add(NewOvertimeRoundingTimeRecord(addingTime, adjustmentTimeRecordTimeValues, recordsForDate.Last()));
                }
            }

            return overtimeRoundingTimeRecords;
        }

        private static TimeRecord NewOvertimeRoundingTimeRecord(bool addingTime, TimeRecordTimeValues adjustmentTimeRecordTimeValues, TimeRecord timeRecord)
        {
            return TimeRecordBuilder.NewOvertimeRoundingTimeRecord(addingTime, adjustmentTimeRecordTimeValues, timeRecord);
        }

        private static bool HasMatchingRuleAndRoundsToValue(OvertimeRoundingRule matchingRule)
        {
            // A missing rule or an empty RoundsTo means the day is left unrounded.
            return matchingRule != null && !string.IsNullOrEmpty(matchingRule.RoundsTo);
        }
    }
} 
