/*
 * Composable time-record filters: one keeps an inclusive work-date window, the other keeps records
 * with PolicyStatus zero that are not time stamps.
 */
using System;
using System.Linq;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.ExtensionMethods
{
    public static class TimeRecordQueries
    {
        public static IQueryable<TimeRecord> WorkDateBetween(this IQueryable<TimeRecord> timeRecords, DateTime startDate, DateTime stopDate)
        {
            // Both bounds are inclusive, so passing the same value twice selects records with
            // exactly that WorkDate.
            return timeRecords.Where(t=>t.WorkDate >= startDate && t.WorkDate <= stopDate);
        }

        public static IQueryable<TimeRecord> ThatNeedPoliciesToBeRun(this IQueryable<TimeRecord> timeRecords)
        {
            return timeRecords.Where(t => t.PolicyStatus == 0 && t.TimeRecordTypeId != (int)garsaTra.Common.TimeRecordType.TimeStamp) ;
        }
    }
}
