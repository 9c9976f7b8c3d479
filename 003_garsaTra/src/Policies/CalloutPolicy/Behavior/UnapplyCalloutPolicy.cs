/*
 * Deletes every time record of an employee that has TimeRecordTypeId 9 and a WorkDate in the
 * range, then saves once through the same repository. The original records that ApplyCalloutPolicy
 * rewrote are not touched here.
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
    public class UnapplyCalloutPolicy
    {
        public void ResetTimeRecordsWithWorkDatesWithin(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            using (var genericQueryRepository = IoC.Get<GenericQueryRepository>())
            {
                // The matches are copied to a list first, so the deletions don't run while the
                // query is still being read.
                foreach (var calloutAdjustmentTimeRecord in GetCalloutTimeRecordsForEmployeeWithinDateRange(employeeGuid, startDate, endDate, genericQueryRepository).ToList())
                {
                    genericQueryRepository.Delete(calloutAdjustmentTimeRecord);
                }

                genericQueryRepository.Save();
            }
        }

        private static IEnumerable<TimeRecord> GetCalloutTimeRecordsForEmployeeWithinDateRange(Guid employeeGuid,
            DateTime startDate, DateTime endDate, GenericQueryRepository genericQueryRepository)
        {
            // Both bounds are inclusive and compare full WorkDate values.
            return genericQueryRepository.GetAll<TimeRecord>(
                x => x.EmployeeGuid == employeeGuid
                     && x.TimeRecordTypeId == 9
                     && x.WorkDate >= startDate
                     && x.WorkDate <= endDate
                );
        }
    }
}
