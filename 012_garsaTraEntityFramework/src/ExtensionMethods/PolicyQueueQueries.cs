/*
 * Composable LINQ filters over policy queue jobs, each comparing a job's RangeStartDate and
 * RangeStopDate inclusively against given dates or against another job. Methods returning
 * IQueryable add a Where clause that the caller can extend before running. The three bool methods
 * run immediately through Any. These bool methods differ in which range must contain which
 * endpoints, so they are not interchangeable.
 */
using System;
using System.Linq;
using garsaTra.Common;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Enums;

namespace garsaTra.EntityFramework.ExtensionMethods
{
    public static class PolicyQueueQueries
    {
        public static IQueryable<PolicyQueueJob> ForEmployeeAndDate(this IQueryable<PolicyQueueJob> query, Guid employeeGuid, DateTime? workDate)
        {
            // A job matches when workDate lies inside its range, ends included: range 1st–7th
            // matches a workDate of the 7th. A null workDate makes the lifted comparisons false,
            // so nothing matches.
            return query.Where(job => job.EmployeeId == employeeGuid && job.RangeStartDate <= workDate && workDate <= job.RangeStopDate);
        }

        /// <summary>
        /// Example with a job ranging over the 5th–10th: a query of 1st–6th matches by its stop
        /// date, 8th–20th by its start date, and 1st–20th only by the third clause, which covers
        /// the whole job.
        /// </summary>
        public static IQueryable<PolicyQueueJob> ForDateRange(this IQueryable<PolicyQueueJob> query, DateTime startDate, DateTime stopDate)
        {
            // 'in' the range
            // start OR end in range
            // start and end outside

            return query.Where(x => (startDate >= x.RangeStartDate && startDate <= x.RangeStopDate) ||
                (stopDate >= x.RangeStartDate && stopDate <= x.RangeStopDate) ||
                (startDate <= x.RangeStartDate && stopDate >= x.RangeStopDate));
        }
        public static IQueryable<PolicyQueueJob> CompletedAfter(this IQueryable<PolicyQueueJob> query, DateTime completionTime)
        {
            // Only jobs with a ModifiedOn value strictly later than completionTime count; a job
            // modified exactly at completionTime is excluded.
            return query.Where(x =>  (x.Status == (int)JobStatus.Completed) && (x.ModifiedOn.HasValue && x.ModifiedOn > completionTime));
        }

        public static IQueryable<PolicyQueueJob> Incomplete(this IQueryable<PolicyQueueJob> query)
        {
            // Any status numerically below Completed counts as incomplete, so this depends on how
            // the JobStatus values are ordered.
            return query.Where(x => x.Status < (int)JobStatus.Completed);
        }

        /// <summary>
        /// True when some job in the query has its start or its stop inside jobToProcess's range. A
        /// job spanning wider on both sides, such as 1st–10th against 3rd–4th, gives false.
        /// </summary>
        public static bool IsJobToProcessIncludedInDateRangeOfARunningJob(this IQueryable<PolicyQueueJob> query, PolicyQueueJob jobToProcess)
        {
            // Working jobs in db
            return query.Any(runningJob => (runningJob.RangeStartDate >= jobToProcess.RangeStartDate && runningJob.RangeStartDate <= jobToProcess.RangeStopDate) || (runningJob.RangeStopDate >= jobToProcess.RangeStartDate && runningJob.RangeStopDate <= jobToProcess.RangeStopDate));
        }

        /// <summary>
        /// True when some job in the query fully covers jobToProcess's range: an existing job of
        /// 1st–10th covers a new one of 3rd–4th, but not one of 3rd–12th.
        /// </summary>
        public static bool IsJobToProcessAlreadyInQueue(this IQueryable<PolicyQueueJob> query, PolicyQueueJob jobToProcess)
        {
            // Working jobs in db
            return query.Any(queuedJob => queuedJob.RangeStartDate <= jobToProcess.RangeStartDate && queuedJob.RangeStopDate >= jobToProcess.RangeStopDate);
        }

        /// <summary>
        /// The mirror of the check above: true when jobToCheck's start or stop falls inside a
        /// stored job, so 1st–10th holding 3rd–4th is true, while 0–20 around 5th–6th is false.
        /// </summary>
        public static bool DoesJobToProcessIncludedInDateRangeOfARunningJob(this IQueryable<PolicyQueueJob> query, PolicyQueueJob jobToCheck)
        {
            // Working jobs in db
            return query.Any(jobInDb => (jobInDb.RangeStartDate <= jobToCheck.RangeStartDate && jobToCheck.RangeStartDate <= jobInDb.RangeStopDate) || (jobInDb.RangeStartDate <= jobToCheck.RangeStopDate && jobToCheck.RangeStopDate <= jobInDb.RangeStopDate));
        }

        public static IQueryable<PolicyQueueJob> JobsOld(this IQueryable<PolicyQueueJob> query, int jobAgeMinutes)
        {
            // The cutoff is measured from UtcNow, so with 30 the query keeps jobs last modified
            // more than 30 minutes ago; a null ModifiedOn never matches.
            var dateToCheck = DateTime.UtcNow.AddMinutes(-jobAgeMinutes);
            return query.Where(job => job.ModifiedOn < dateToCheck);
        }
    }
}
