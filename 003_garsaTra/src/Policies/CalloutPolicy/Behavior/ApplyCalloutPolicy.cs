/*
 * Loads an employee's time records with TimeRecordTypeId 1 whose WorkDate falls in a range. It
 * walks that range one calendar day at a time. Each day that has records is handed to
 * CreateCalloutAdjustmentTimeRecords, and the adjustment records it returns are added to the same
 * repository. One repository instance serves the query, every rule lookup and the adds, and Save
 * is called once after the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using MitaTo.DependencyResolution;

namespace garsaTra.Policies.CalloutPolicy.Behavior
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    public class ApplyCalloutPolicy
    {
        private readonly CreateCalloutAdjustmentTimeRecords _createCallAdjustmentTimeRecords;

        public ApplyCalloutPolicy(CreateCalloutAdjustmentTimeRecords createCallAdjustmentTimeRecords)
        {
            _createCallAdjustmentTimeRecords = createCallAdjustmentTimeRecords;
        }

        public void ToTimeRecordsWithWorkDatesWithin(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            using (var genericQueryRepository = IoC.Get<GenericQueryRepository>())
            {
                var timeRecordsForEmployee = GetTimeRecordsForEmployeeWithinDateRange(employeeGuid, startDate, endDate,
                    genericQueryRepository);

                // The loop starts at midnight of startDate and compares dates only, so the day of
                // endDate is visited whatever its time of day.
                for (var date = new DateTime(startDate.Year, startDate.Month, startDate.Day);
                    date.Date <= endDate.Date; date = date.AddDays(1))
                {
                    var workDate = date;
                    // Records are matched to the day on the date part of WorkDate, so a time of
                    // day stored on WorkDate does not matter here.
                    var recordsForDate = timeRecordsForEmployee.Where(x => x.WorkDate.GetValueOrDefault().Date == workDate.Date).ToList();

                    // Days with no records are skipped, so no rule lookups are made for them.
                    if (recordsForDate.Count <= 0) continue;
                    _createCallAdjustmentTimeRecords
                        .CreateAdjustmentTimeRecordsforDate(recordsForDate, genericQueryRepository)
                        .ForEach(genericQueryRepository.Add);

                }

                genericQueryRepository.Save();
            }
        }

        private static List<TimeRecord> GetTimeRecordsForEmployeeWithinDateRange(Guid employeeGuid, DateTime startDate,
            DateTime endDate, GenericQueryRepository genericQueryRepository)
        {
            // Both bounds are inclusive and compare full WorkDate values; UnapplyCalloutPolicy
            // removes records with TimeRecordTypeId 9 over the same kind of range.
            return genericQueryRepository.GetAll<TimeRecord>(
                x => x.EmployeeGuid == employeeGuid
                    && x.TimeRecordTypeId == 1
                    && x.WorkDate >= startDate
                    && x.WorkDate <= endDate
                ).ToList();
        }
    }
}
