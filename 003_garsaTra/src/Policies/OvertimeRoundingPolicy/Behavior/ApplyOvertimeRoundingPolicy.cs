/*
 * Applies overtime rounding to one employee over a date range. It loads the employee's time
 * records and passes them through FilterTimeRecordsForPolicy. It then walks the range one day at a
 * time and gives each day's InOut, Punch and OK_noTimeChange records to
 * CreateOvertimeRoundingAdjustmentTimeRecords. The adjustment records that come back are added to
 * a single GenericQueryRepository resolved from IoC, which also serves every lookup. All additions
 * are saved together at the end, so nothing is persisted if an earlier day throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies.OvertimeRoundingPolicy.Behavior;
using MitaTo.DependencyResolution;

namespace garsaTra.Policies.OvertimeRoundingPolicy.Behavior
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    using TimeRecordType = garsaTra.Common.TimeRecordType;
    public class ApplyOvertimeRoundingPolicy
    {
        private readonly CreateOvertimeRoundingAdjustmentTimeRecords _createOvertimeRoundingAdjustmentTimeRecords;
        private readonly FilterTimeRecordsForPolicy _filterTimeRecordsForPolicy;

        public ApplyOvertimeRoundingPolicy(CreateOvertimeRoundingAdjustmentTimeRecords createOvertimeRoundingAdjustmentTimeRecords, FilterTimeRecordsForPolicy filterTimeRecordsForPolicy)
        {
            _createOvertimeRoundingAdjustmentTimeRecords = createOvertimeRoundingAdjustmentTimeRecords;
            _filterTimeRecordsForPolicy = filterTimeRecordsForPolicy;
        }

        /// <summary>
        /// The caller supplies the employee and an inclusive date range; only the date parts of the
        /// range drive the day loop.
        /// </summary>
        public void ToTimeRecordsWithWorkDatesWithin(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            // The repository is disposed when the block ends, so Save must run inside it.
            using (var genericQueryRepository = IoC.Get<GenericQueryRepository>())
            {
                // The query compares full DateTime values, so a record on the end day whose
                // WorkDate is later than endDate is not loaded, even though the loop still visits
                // that day.
                var allTimeRecordsForEmployee = GetTimeRecordsForEmployeeWithinDateRange(employeeGuid, startDate, endDate, genericQueryRepository);
                var timeRecordsForPolicy = _filterTimeRecordsForPolicy.WithExcludedCostCodeAndSpecialDay(employeeGuid, genericQueryRepository, allTimeRecordsForEmployee);

                // The loop starts at midnight of startDate and includes endDate's date; a range
                // from Monday afternoon to Wednesday morning visits three days.
                for (var currentDate = new DateTime(startDate.Year, startDate.Month, startDate.Day); currentDate.Date <= endDate.Date; currentDate = currentDate.AddDays(1))
                {
                    // ToList runs in the same iteration, so each day's filter reads this local
                    // date.
                    var date = currentDate;
                    // A null WorkDate becomes DateTime.MinValue and never matches a day in the
                    // range.
                    var recordsForCurrentDate = timeRecordsForPolicy.Where(x => x.WorkDate.GetValueOrDefault().Date == date.Date
                                                                                && ((x.TimeRecordTypeId == (int)TimeRecordType.InOut) ||
                                                                                    (x.TimeRecordTypeId == (int)TimeRecordType.Punch) ||
                                                                                    (x.TimeRecordTypeId == (int)TimeRecordType.OK_noTimeChange))).ToList();

                    // Days without qualifying records are skipped; ForDate reads First() and would
                    // throw on an empty list.
                    if (recordsForCurrentDate.Count > 0)
                    {
                        var overtimeRoundingAdjustmentTimeRecords = _createOvertimeRoundingAdjustmentTimeRecords.ForDate(recordsForCurrentDate, genericQueryRepository);

                        genericQueryRepository.Add(overtimeRoundingAdjustmentTimeRecords);
                    }
                }

                // One Save commits the adjustments for every day in the range.
                genericQueryRepository.Save();
            }
        }

        private List<TimeRecord> GetTimeRecordsForEmployeeWithinDateRange(Guid employeeGuid, DateTime startDate, DateTime endDate, GenericQueryRepository genericQueryRepository)
        {
            var allTimeRecordsForEmployee =
                genericQueryRepository.GetAll<TimeRecord>(
                    x => x.EmployeeGuid == employeeGuid && x.WorkDate >= startDate && x.WorkDate <= endDate).ToList();
            _filterTimeRecordsForPolicy.WithExcludedCostCodeAndSpecialDay(employeeGuid, genericQueryRepository, allTimeRecordsForEmployee);
            return allTimeRecordsForEmployee;
        }
    }
} 
