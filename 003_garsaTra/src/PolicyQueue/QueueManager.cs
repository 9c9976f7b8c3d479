/*
 * Keeps per-employee policy jobs in a PolicyQueueRepository and answers queries on them by
 * employee, status and date range. Enqueue and MarkJobAsComplete open and dispose their own
 * repository, while the other repository-using methods work in the caller's, so the caller owns
 * its lifetime. Several queries compare status as less than Complete, so they depend on the order
 * of QueueJobStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.ExtensionMethods;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Logging;

namespace garsaTra.PolicyQueue
{
	public class QueueManager : IDisposable
	{
		/// <summary>
		/// Handed to JobsOld in IsThereAnOldJob, which decides what counts as old and in which
		/// unit.
		/// </summary>
		private const int ThresholdForWhatDeterminesOldJobs = 5;

		public void Enqueue(PolicyQueueJob toQueue)
		{
			using (PolicyQueueRepository ctx = new PolicyQueueRepository())
			{
				// Both checks skip rows with the incoming job's own Id, so only other jobs of the
				// same employee can block the add. A match leaves the job unsaved, with no error.
				if ((!IsThereAMatchingUnprocessedJob(toQueue, ctx)) && (!IsThereAMatchingProcessingJob(toQueue, ctx)))
				{
					ctx.Add(toQueue);
					ctx.Save();
				}
			}
		}

		public PolicyQueueJob DeQueue(PolicyQueueRepository ctx)
		{
			return ctx.Dequeue();
		}

		public void MarkJobAsComplete(Guid jobId)
		{
			using (PolicyQueueRepository ctx = new PolicyQueueRepository())
			{
				// Sets status, UTC time and note on rows whose Id matches. The note becomes "C-",
				// while MarkJobAsProcessing appends "P-" to the existing note.
				ctx.Update<PolicyQueueJob>(job => job.Id == jobId, updatedJob => new PolicyQueueJob
					{
						Status = (short)QueueJobStatus.Complete,
						ModifiedOn = DateTime.UtcNow,
						DebugNotes = "C-"
					});
			}
		}

		public void MarkJobAsProcessing(PolicyQueueRepository ctx, PolicyQueueJob removed)
		{
			// The new entity copies the dequeued job's Id, employee and range with Processing
			// status. Its UTC ModifiedOn is what DidPoliciesRecentlyFinish later compares.
			PolicyQueueJob processingJob = new PolicyQueueJob
			{
				Id = removed.Id,
				EmployeeId = removed.EmployeeId,
				DebugNotes = removed.DebugNotes + "P-",
				RangeStartDate = removed.RangeStartDate,
				RangeStopDate = removed.RangeStopDate,
				Status = (short)QueueJobStatus.Processing,
				ModifiedOn = DateTime.UtcNow
			};
			ctx.Add(processingJob);
			ctx.Save();
		}

		public bool IsThereAMatchingProcessingJob(PolicyQueueJob jobToProcess, PolicyQueueRepository ctx)
		{
			return GetProcessingJobs(jobToProcess, ctx).IsJobToProcessIncludedInDateRangeOfARunningJob(jobToProcess);
		}

		public bool IsThereAMatchingUnprocessedJob(PolicyQueueJob jobToProcess, PolicyQueueRepository ctx)
		{
			return GetUnprocessedJobs(jobToProcess, ctx).IsJobToProcessAlreadyInQueue(jobToProcess);
		}

		private static IQueryable<PolicyQueueJob> GetProcessingJobs(PolicyQueueJob jobToProcess, PolicyQueueRepository ctx)
		{
			return ctx.GetAll<PolicyQueueJob>().Where(
				x => x.EmployeeId == jobToProcess.EmployeeId
				&& x.Id != jobToProcess.Id
				&& (QueueJobStatus)x.Status == QueueJobStatus.Processing
				);
		}

		private static IQueryable<PolicyQueueJob> GetUnprocessedJobs(PolicyQueueJob jobToProcess, PolicyQueueRepository ctx)
		{
			return ctx.GetAll<PolicyQueueJob>().Where(
				x => x.EmployeeId == jobToProcess.EmployeeId
				&& x.Id != jobToProcess.Id
				&& (QueueJobStatus)x.Status == QueueJobStatus.Unprocessed
				);
		}

		public bool IsThereAJobCoveringTheSameDates(PolicyQueueRepository ctx, PolicyQueueJob jobToProcess)
		{
			return ctx.GetAll<PolicyQueueJob>().Where(
				x => x.EmployeeId == jobToProcess.EmployeeId
				&& x.Id != jobToProcess.Id
				&& (QueueJobStatus)x.Status < QueueJobStatus.Complete
				)
				.DoesJobToProcessIncludedInDateRangeOfARunningJob(jobToProcess);
		}

		public bool DoPoliciesNeedToRun(PolicyQueueRepository ctx, Guid employeeGuid, DateTime? workDate)
		{
			if (workDate != null)
			{
				// Both range ends are inclusive, so a job over days 1 to 7 matches a workDate on
				// day 1 or day 7. A null workDate skips the query and returns false.
				return ctx.GetAll<PolicyQueueJob>()
					.Where(job => (QueueJobStatus)job.Status < QueueJobStatus.Complete && job.EmployeeId == employeeGuid && job.RangeStartDate <= workDate && workDate <= job.RangeStopDate).Any();
			}

			return false;
		}

		public bool DidPoliciesRecentlyFinish(PolicyQueueRepository ctx, Guid employeeGuid, DateTime? workDate)
		{
			if (workDate != null)
			{
				// The window is measured from now. Jobs modified in the last 30 seconds count.
				var completedAfterThreshold = DateTime.UtcNow.AddSeconds(-30);
				// With now at 12:00:40 the threshold is 12:00:10, so a Complete job modified at
				// 12:00:05 no longer counts. Jobs with no ModifiedOn never count.
				return ctx.GetAll<PolicyQueueJob>().ForEmployeeAndDate(employeeGuid, workDate)
					.Where(x => (QueueJobStatus)x.Status == QueueJobStatus.Complete)
					.Where(job => job.ModifiedOn != null && job.ModifiedOn > completedAfterThreshold)
					.Any();
			}

			return false;
		}

		public void Dispose()
		{
		}

		public List<PolicyQueueJob> IsThereAnOldJob(PolicyQueueRepository ctx)
		{
			var old = ctx.GetAll<PolicyQueueJob>().JobsOld(ThresholdForWhatDeterminesOldJobs);
			var returnValue = new List<PolicyQueueJob>();
			try
			{
				// The query runs only at ToList, so a failure there is logged and an empty list is
				// returned.
				returnValue = old.ToList();
			}
			catch (Exception ex)
			{
				Log.Error("Getting Old Jobs", ex);
			}
			return returnValue;
		}

		public void DeleteJob(PolicyQueueRepository ctx, Guid id)
		{
			// Removes every row with this Id, and Save runs even when none matched.
			foreach (PolicyQueueJob item in ctx.GetAll<PolicyQueueJob>(x => x.Id == id))
			{
				ctx.Delete(item);
			}

			ctx.Save();
		}
	}
}
