using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using MitaTo.DependencyResolution;

namespace garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.Behavior
{
	using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
	/// <summary>
	/// Removes the time records that applying the variance adjustment policy created, so it can be
	/// rerun over the same dates.
	/// </summary>
	public class UnapplyShiftVarianceAdjustmentsPolicy
	{
		/// <summary>
		/// Resets all shift variance adjustments found within the start/end dates as being not adjusted
		/// </summary>
		/// <param name="employeeGuid"></param>
		/// <param name="startDate"></param>
		/// <param name="endDate"> </param>
		public void ResetTimeRecordsWithWorkDatesWithin(Guid employeeGuid, DateTime startDate, DateTime endDate)
		{
		    using(var repository = IoC.Get<GenericQueryRepository>())
		    {
		        var timeRecords = GetShiftVarianceAdjustmentsTimeRecordsForEmployeeWithinDateRange(employeeGuid, startDate, endDate, repository);
		        // ToList materialises the query before deleting, so the repository is not changed
		        // while the query is still being enumerated.
		        foreach (var timeRecord in timeRecords.ToList())
		        {
                    repository.Delete(timeRecord);
		        }
                // One save after all deletes; nothing is removed if the loop throws before this
                // point.
                repository.Save();
		    }
		}

        /// <summary>
        /// Queries the repository for all shift-variance-adjusted time records that fall within the given date range and employee id
        /// </summary>
        private static IEnumerable<TimeRecord> GetShiftVarianceAdjustmentsTimeRecordsForEmployeeWithinDateRange(Guid employeeGuid, DateTime startDate, DateTime endDate, GenericQueryRepository genericQueryRepository)
        {
            // Both bounds are inclusive, and WorkDate is compared with its time part, so an
            // endDate carrying a time of day excludes later records on that date.
            return from x in genericQueryRepository.GetAll<TimeRecord>()
                   where x.EmployeeGuid == employeeGuid
                       && (x.TimeRecordTypeId == (int)TimeRecordTypeId.TimeOut_ShiftVarianceAdjustment || x.TimeRecordTypeId == (int)TimeRecordTypeId.TimeIn_ShiftVarianceAdjustment)
                       && x.WorkDate >= startDate
                       && x.WorkDate <= endDate
                   select x;
        }
	}
}
