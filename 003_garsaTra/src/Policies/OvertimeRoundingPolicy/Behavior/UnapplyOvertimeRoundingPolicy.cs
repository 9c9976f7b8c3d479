/*
 * Undoes overtime rounding for one employee and date range by deleting every OvertimeRoundingAdd
 * and OvertimeRoundingTake record whose WorkDate falls within the inclusive bounds. The deletes
 * are then saved once through a repository resolved from IoC. After this runs,
 * ApplyOvertimeRoundingPolicy can recompute the same range without stacking adjustments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using MitaTo.DependencyResolution;

namespace garsaTra.Policies.OvertimeRoundingPolicy.Behavior
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    using TimeRecordType = garsaTra.Common.TimeRecordType;
    public class UnapplyOvertimeRoundingPolicy
    {
        public void ResetTimeRecordsWithWorkDatesWithin(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            using (var genericQueryRepository = IoC.Get<GenericQueryRepository>())
            {
                var overtimeTimeRecordsInDateRangeForEmployee =
                    GetOvertimeTimeRecordsForEmployeeWithinDateRange(employeeGuid, startDate, endDate,
                                                                     genericQueryRepository);

                // ToList materialises the matches first, so deleting does not alter the sequence
                // being enumerated.
                foreach (var timeRecord in overtimeTimeRecordsInDateRangeForEmployee.ToList())
                    genericQueryRepository.Delete(timeRecord);

                // A single Save commits all the deletions together before the repository is
                // disposed.
                genericQueryRepository.Save();
            }
        }

        private static IEnumerable<TimeRecord> GetOvertimeTimeRecordsForEmployeeWithinDateRange(Guid employeeGuid,
                                                                                                DateTime startDate,
                                                                                                DateTime endDate,
                                                                                                GenericQueryRepository genericQueryRepository)
        {
            // The bounds compare full DateTime values, and a null WorkDate fails both comparisons,
            // so such records are never deleted.
            return
                genericQueryRepository.GetAll<TimeRecord>(
                    x =>
                    x.EmployeeGuid == employeeGuid && ((x.TimeRecordTypeId == (int)TimeRecordType.OvertimeRoundingAdd) ||
                                                       (x.TimeRecordTypeId == (int)TimeRecordType.OvertimeRoundingTake)) &&
                    x.WorkDate >= startDate && x.WorkDate <= endDate);
        }
    }
} 
