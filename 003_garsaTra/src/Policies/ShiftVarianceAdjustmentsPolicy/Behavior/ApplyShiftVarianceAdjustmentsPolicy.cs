/*
 * Builds shift variance adjustment time records for one employee over a range of work dates, using
 * one query repository for the whole run. The public entry point loads the employee's records
 * once. It then walks the range one calendar day at a time, taking that day's Work records.
 * GroupShiftsWithTheirTimeRecords groups them by shift and keeps only shifts whose actual first
 * start or last stop differs from the shift's defined times. For each kept shift whose rule has
 * all four variance values, CreateShiftVarianceAdjustmentsTimeRecords.ForDate builds the new
 * records, which are added to the repository and saved after the last day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies.OvertimeRoundingPolicy.Behavior;
using garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.Models;
using MitaTo.DependencyResolution;

namespace garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.Behavior
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    public class ApplyShiftVarianceAdjustmentsPolicy
    {
        private readonly CreateShiftVarianceAdjustmentsTimeRecords _createShiftVarianceAdjustmentsTimeRecords;
        private readonly FilterTimeRecordsForPolicy _filterTimeRecordsForPolicy;
        private readonly ShiftAdjustmentHelper _shiftAdjustmentHelper;

        public ApplyShiftVarianceAdjustmentsPolicy(CreateShiftVarianceAdjustmentsTimeRecords createShiftVarianceAdjustmentsTimeRecords, FilterTimeRecordsForPolicy filterTimeRecordsForPolicy, ShiftAdjustmentHelper shiftAdjustmentHelper)
        {
            _createShiftVarianceAdjustmentsTimeRecords = createShiftVarianceAdjustmentsTimeRecords;
            _filterTimeRecordsForPolicy = filterTimeRecordsForPolicy;
            _shiftAdjustmentHelper = shiftAdjustmentHelper;
        }

        /// <summary>
        /// Both dates are inclusive. The query compares WorkDate with the full DateTime values, but
        /// the day loop compares dates only. A time part on startDate or endDate therefore changes
        /// which records are loaded but not which days are walked.
        /// </summary>
        public void ToTimeRecordsWithWorkDatesWithin(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            using (var repo = IoC.Get<GenericQueryRepository>())
            {
                var timeRecordsForEmployee = GetTimeRecordsForEmployeeWithinDateRange(employeeGuid, startDate, endDate, repo);

                // Dropping the time of day makes the loop step through whole days; a range from
                // the 3rd to the 5th gives three passes.
                var currentDayForWhichAdjustmentsAreBeingCalculated = new DateTime(startDate.Year, startDate.Month, startDate.Day);
                while (currentDayForWhichAdjustmentsAreBeingCalculated.Date <= endDate.Date)
                {
                    var recordsForDate = timeRecordsForEmployee.Where(x => x.WorkDate.GetValueOrDefault().Date == currentDayForWhichAdjustmentsAreBeingCalculated.Date && x.TimeRecordTypeId == TimeRecordTypeId.Work).ToList();

                    if (recordsForDate.Count > 0)
                    {
                        // The rule is fetched only when a group's shift differs from the previous
                        // group's. Resetting to Guid.Empty each day forces a fresh lookup for the
                        // day's first group that has a non-empty shift guid.
                        var currentShiftGuidSetForAdjustment = Guid.Empty;
                        ShiftVarianceAdjustmentRule matchingRule = null;

                        var shiftAndAssociatedTimeRecords = GroupShiftsWithTheirTimeRecords(recordsForDate, repo);

                        if (shiftAndAssociatedTimeRecords.Count > 0)
                        {
                            foreach (var recordsGroupedByShift in shiftAndAssociatedTimeRecords)
                            {
                                if (currentShiftGuidSetForAdjustment != recordsGroupedByShift.ShiftGuid)
                                {
                                    currentShiftGuidSetForAdjustment = recordsGroupedByShift.ShiftGuid;
                                    matchingRule = _shiftAdjustmentHelper.GetShiftAdjustmentValuesFor(currentShiftGuidSetForAdjustment, repo);
                                }

                                // A rule missing any of the four variance values is skipped,
                                // because ForDate parses these strings as whole minutes.
                                if (HasShiftVarianceRules(matchingRule))
                                {
                                    var shiftedTimeRecords = _createShiftVarianceAdjustmentsTimeRecords.ForDate(recordsGroupedByShift, matchingRule);
                                    repo.Add(shiftedTimeRecords);
                                }
                            }
                        }
                    }

                    currentDayForWhichAdjustmentsAreBeingCalculated = currentDayForWhichAdjustmentsAreBeingCalculated.AddDays(1);
                }

                // Save is called once after the whole range, so the records added on every day are
                // saved together.
                repo.Save();
            }
        }

        /// <summary>
        /// Returns one entry per shift that occurs in the day's records, exists in the Shift table
        /// and was not worked exactly to its times. Example: records 08:07–12:00 and 12:30–17:00
        /// against an 08:00–17:00 shift differ at the start. The shift is kept with ShiftStartTime
        /// 08:00 and ShiftEndTime 17:00 on that day.
        /// </summary>
        public List<CreateShiftVarianceAdjustmentsTimeRecords.ShiftAndTimeRecords> GroupShiftsWithTheirTimeRecords(List<TimeRecord> recordsForDate, GenericQueryRepository genericQueryRepository)
        {
            // Min and Max skip null dates, so a group in which no record has a StopDate drops out
            // here.
            var shiftTimeRecordStartAndStopValues =
                recordsForDate.GroupBy(timeRecord => timeRecord.ShiftGuid)
                    .Select(grouped => new {grouped, firstTimeRecord = grouped.FirstOrDefault()})
                    .Where(a => a.firstTimeRecord != null)
                    .Select(a => new
                    {
                        shiftGuid = a.grouped.Key,
                        shiftTimeRecordStart = a.grouped.Min(timeRecord => timeRecord.StartDate),
                        shiftTimeRecordStop = a.grouped.Max(c => c.StopDate)
                    })
                    .Where(a => a.shiftTimeRecordStop.HasValue);

            // Shifts are joined in memory. Records whose ShiftGuid is null or names no shift find
            // no match and get no adjustment.
            var allShifts = genericQueryRepository.GetAll<Shift>();

            // Times are compared by time of day only. ShiftStartTime takes the date of the
            // earliest start, and ShiftEndTime takes the date of the latest stop. A 22:00–06:00
            // shift worked from Monday 22:05 to Tuesday 06:00 yields Monday 22:00 and Tuesday
            // 06:00.
            var shiftsWithChange =
                shiftTimeRecordStartAndStopValues.Join(allShifts.ToList(), shiftToAdjust => shiftToAdjust.shiftGuid, shiftToJoinOn => new Guid?(shiftToJoinOn.ShiftGuid), (shiftToAdjust, shiftToJoinOn) => new {shiftToAdjust, shiftToJoinOn})
                    .Where(a => a.shiftToAdjust.shiftTimeRecordStart.Value.TimeOfDay != a.shiftToJoinOn.StartTime.TimeOfDay || a.shiftToAdjust.shiftTimeRecordStop.Value.TimeOfDay != a.shiftToJoinOn.EndTime.TimeOfDay)
                    .Select(a=> new CreateShiftVarianceAdjustmentsTimeRecords.ShiftAndTimeRecords() 
                                    { ShiftGuid = a.shiftToJoinOn.ShiftGuid, 
                                        ShiftStartTime = a.shiftToAdjust.shiftTimeRecordStart.Value.Date.Add(a.shiftToJoinOn.StartTime.TimeOfDay), 
                                        ShiftEndTime = a.shiftToAdjust.shiftTimeRecordStop.Value.Date.Add(a.shiftToJoinOn.EndTime.TimeOfDay), 
                                        ShiftTimeRecords = recordsForDate.Where(x => x.ShiftGuid == a.shiftToJoinOn.ShiftGuid).OrderBy(x => x.StartDate).ToList() })
                    .Distinct();
            return shiftsWithChange.ToList();
        }

        private List<TimeRecord> GetTimeRecordsForEmployeeWithinDateRange(Guid employeeGuid, DateTime startDate, DateTime endDate, GenericQueryRepository genericQueryRepository)
        {
            return genericQueryRepository.GetAll<TimeRecord>(x => x.EmployeeGuid == employeeGuid && x.WorkDate >= startDate && x.WorkDate <= endDate).ToList();
        }

        /// <summary>
        /// Checks only that the rule exists and that all four strings are non-empty; it does not
        /// check that they are numbers.
        /// </summary>
        private static bool HasShiftVarianceRules(ShiftVarianceAdjustmentRule matchingRule)
        {
            return matchingRule != null && (!string.IsNullOrEmpty(matchingRule.ShiftStartVarianceAfter) && !string.IsNullOrEmpty(matchingRule.ShiftStartVarianceBefore) &&
                                            !string.IsNullOrEmpty(matchingRule.ShiftStopVarianceAfter) && !string.IsNullOrEmpty(matchingRule.ShiftStopVarianceBefore));
        }
    }
}
