/*
 * Rebalances an employee's regular and overtime hours across time records whose work dates fall
 * within a range, according to that employee's overtime rebalancing rule.
 * ToTimeRecordsWithWorkDatesWithin uses one query repository for the whole run. It loads the rule
 * and stops if there is none. It then loads and filters the records, copies them into
 * TimeRecordToRebalance objects tagged with week numbers, and passes those to
 * ProportionalRebalancing. The new hours are written back onto the loaded entities and saved only
 * when ProportionalRebalancing reports Applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.Common.ExtensionMethods;
using garsaTra.EntityFramework;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies.OvertimeRebalancingPolicy.Models;
using garsaTra.Policies.OvertimeRoundingPolicy.Behavior;
using Enumerable = System.Linq.Enumerable;
using MitaTo.DependencyResolution;

namespace garsaTra.Policies.OvertimeRebalancingPolicy.Behavior
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    public class ApplyOvertimeRebalancingPolicy
    {
        private readonly FilterTimeRecordsForPolicy _filterTimeRecordsForPolicy;
        private readonly GetOvertimeRebalancingRule _overtimeRebalancingRule;


        public ApplyOvertimeRebalancingPolicy(FilterTimeRecordsForPolicy filterTimeRecordsForPolicy
            , GetOvertimeRebalancingRule overtimeRebalancingRule)
        {
            _filterTimeRecordsForPolicy = filterTimeRecordsForPolicy;
            _overtimeRebalancingRule = overtimeRebalancingRule;
        }

        public void ToTimeRecordsWithWorkDatesWithin(Guid employeeGuid, DateTime startDate, DateTime endDate, DayOfWeek weekStartDay)
        {
            // The repository comes from the container and is disposed when this block ends. The
            // entities changed later are loaded through this same instance, so its Save is what
            // persists them.
            using (var genericQueryRepository = IoC.Get<GenericQueryRepository>())
            {
                var overtimeRebalancingRule = _overtimeRebalancingRule.For(employeeGuid, genericQueryRepository);
                if (overtimeRebalancingRule == null)
                {
                    return;
                }

                var timeRecordsForEmployeeWithinDateRange = GetTimeRecordsForEmployeeWithinDateRange(employeeGuid, startDate, endDate, genericQueryRepository);
                // Only these filtered records are rebalanced. The unfiltered set is still passed
                // to the update step, but records filtered out here have no rebalanced match, so
                // the join leaves them unchanged.
                var filteredTimeRecords = _filterTimeRecordsForPolicy.WithoutExcludedCostCodes(employeeGuid, genericQueryRepository, timeRecordsForEmployeeWithinDateRange);
                var timeRecordsToRebalance = CreateTimeRecordsToRebalance(filteredTimeRecords, weekStartDay, startDate);

                // Ot1 and Ot2 are nullable, and a null value fails the > 0 test. A range where
                // every overtime field is null or zero therefore ends here without rebalancing or
                // saving.
                if (filteredTimeRecords.Any(x => x.Ot1 > 0 || x.Ot2 > 0) == false)
                {
                    return;
                }

                var proportinalRebalancing = new ProportionalRebalancing();
                var timeRecordsAfterRebalancing = proportinalRebalancing.For(employeeGuid, overtimeRebalancingRule, timeRecordsToRebalance);
                if (proportinalRebalancing.Applied)
                {
                    UpdateTimeRecordsAfterRebalancing(timeRecordsAfterRebalancing, timeRecordsForEmployeeWithinDateRange);
                    genericQueryRepository.Save();
                }
            }
        }

        /// <summary>
        /// An inner join on TimeRecordGuid pairs each rebalanced copy with its entity, and a guid
        /// found on only one side is skipped. PolicyStatus is replaced by the rebalancing mask
        /// value rather than combined with its previous value.
        /// </summary>
        private void UpdateTimeRecordsAfterRebalancing(IEnumerable<TimeRecordToRebalance> timeRecordsAfterRebalancing
            , IEnumerable<TimeRecord> timeRecords)
        {
            foreach (var recordToUpdateHours in timeRecordsAfterRebalancing.Join(timeRecords, trar => trar.TimeRecordGuid, t => t.TimeRecordGuid, (trar, t) => new {timeRecord = t, rebalanced = trar}))
            {
                recordToUpdateHours.timeRecord.Regular = recordToUpdateHours.rebalanced.Regular;
                recordToUpdateHours.timeRecord.Ot1 = recordToUpdateHours.rebalanced.Ot1;
                recordToUpdateHours.timeRecord.Ot2 = recordToUpdateHours.rebalanced.Ot2;
                recordToUpdateHours.timeRecord.PolicyStatus = Convert.ToInt64(PolicyMask.OvertimeRebalancing);
            }
        }

        private List<TimeRecordToRebalance> CreateTimeRecordsToRebalance(IQueryable<TimeRecord> timeRecords, DayOfWeek weekStartDay, DateTime startDate)
        {
            var timeRecordsToRebalance = new List<TimeRecordToRebalance>();

            // The earliest and latest work dates come from OrderDate order. If there are no
            // records, or the chosen record has no WorkDate, both fall back to startDate.
            var firstWorkDate = timeRecords.OrderBy(x => x.OrderDate).Select(x => x.WorkDate).FirstOrDefault();
            var firstWorkDateValue = (firstWorkDate.HasValue) ? firstWorkDate.GetValueOrDefault() : startDate;
            var lastWorkDate = timeRecords.OrderByDescending(x => x.OrderDate).Select(x => x.WorkDate).FirstOrDefault();
            var lastWorkDateValue = (lastWorkDate.HasValue) ? lastWorkDate.GetValueOrDefault() : startDate;
            // Week numbers are counted from the first record's week, so that week becomes week one
            // for CalculateWeekNumber.
            var weekOneNumber = firstWorkDateValue.GetWeekNumber(weekStartDay);

            foreach (var t in timeRecords)
            {
                // A record without a WorkDate is placed in startDate's week.
                var workDate = t.WorkDate.HasValue ? t.WorkDate.GetValueOrDefault() : startDate;
                var weekNumber = PolicyCalculator.CalculateWeekNumber(workDate, weekStartDay, weekOneNumber, lastWorkDateValue);
                // Null hour fields become 0, HoursWorked is their sum, and the BeforePolicy fields
                // keep the original hours. For example, Regular 8, Ot1 null and Ot2 2 give Ot1 0
                // and HoursWorked 10.
                var timeRecord = new TimeRecordToRebalance
                    {
                        TimeRecordGuid = t.TimeRecordGuid,
                        SiteGuid = t.SiteGuid,
                        ActivityGuid = t.ActivityGuid,
                        EmployeeGuid = t.EmployeeGuid,
                        TimeSpan = t.TimeSpan,
                        PolicyStatus = t.PolicyStatus,
                        Regular = t.Regular ?? 0,
                        Ot1 = t.Ot1 ?? 0,
                        Ot2 = t.Ot2 ?? 0,
                        TimeRecordTypeId = t.TimeRecordTypeId,
                        WorkDate = t.WorkDate,
                        StartDate = t.StartDate,
                        StopDate = t.StopDate,
                        OrderDate = t.OrderDate,
                        WeekNumber = weekNumber,
                        HoursWorked = (t.Regular ?? 0) + (t.Ot1 ?? 0) + (t.Ot2 ?? 0),
                        BeforePolicyRegular = t.Regular ?? 0,
                        BeforePolicyOt1 = t.Ot1 ?? 0,
                        BeforePolicyOt2 = t.Ot2 ?? 0
                    };
                timeRecordsToRebalance.Add(timeRecord);
            }

            return timeRecordsToRebalance;
        }

        private IQueryable<TimeRecord> GetTimeRecordsForEmployeeWithinDateRange(Guid employeeGuid, DateTime startDate, DateTime endDate, GenericQueryRepository genericQueryRepository)
        {
            // Both ends of the range are inclusive, and results are ordered by OrderDate.
            return genericQueryRepository.GetAll<TimeRecord>(x => x.EmployeeGuid == employeeGuid && x.WorkDate >= startDate && x.WorkDate <= endDate).OrderBy(x => x.OrderDate);
        }
    }
}
