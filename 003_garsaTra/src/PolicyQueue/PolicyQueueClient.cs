/*
 * Runs an endless background loop that takes policy jobs off a queue one at a time, runs each
 * through ProcessPolicies.Run and marks it complete from a callback. It also offers static helpers
 * that split a date range into periods and queue one job per period. Each pass dequeues one job.
 * If a matching job is already processing, the dequeued job is copied into _dupeJobsToReAdd
 * instead of being run. After every pass, CleanUp deletes old complete jobs and holds back old
 * processing ones, and then all held jobs are queued again as unprocessed. _dupeJobsToReAdd is
 * shared state that only the worker loop's calls touch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Threading;
using garsaTra.Common;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Logging;

namespace garsaTra.PolicyQueue
{
    public class PolicyQueueClient
    {
        /// <summary>
        /// Each call to Start creates a new worker and starts another loop.
        /// </summary>
        BackgroundWorker _bgwk;
        /// <summary>
        /// Jobs waiting to be queued again; AddJobToDupeList fills it and
        /// EnqueueDuplicatesThatWereSkipped drains it after each pass.
        /// </summary>
        readonly List<PolicyQueueJob> _dupeJobsToReAdd;

        public PolicyQueueClient()
        {
            _dupeJobsToReAdd = new List<PolicyQueueJob>();
        }

        public void Start()
        {
            _bgwk = new BackgroundWorker();
            _bgwk.DoWork += BgDoWork;
            _bgwk.RunWorkerAsync();
        }

        void BgDoWork(object sender, DoWorkEventArgs e)
        {
            // The loop never exits. justDoIt is true when a job was dequeued, so the next job is
            // tried at once. An empty queue or a failed pass leads to a second cleanup and a
            // one-second sleep.
            for (bool justDoIt = false;;)
            {
                try
                {
                    justDoIt = ProcessTheNextJob();
                }
                catch (Exception ex)
                {
                    Log.Error(string.Empty, ex);
                    justDoIt = false;
                }
                finally
                {
                    // Cleanup and re-enqueue run after every pass, even one that threw, and have
                    // their own catch so an error here does not end the worker thread.
                    try
                    {
                        CleanUp();
                        EnqueueDuplicatesThatWereSkipped();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(string.Empty, ex);
                    }
                }

                if (justDoIt) continue;
                try
                {
                    CleanUp();
                }
                catch (Exception ex)
                {
                    Log.Error(string.Empty, ex);
                }
                Thread.Sleep(1000);
            }
            //ReSharper disable once FunctionNeverReturns
        }

        bool ProcessTheNextJob()
        {
            using (var queueManager = new QueueManager())
            using (var ctx = new PolicyQueueRepository())
            {
                // DeQueue yields null when no job is waiting, and that null is what makes the loop
                // sleep.
                var removed = queueManager.DeQueue(ctx);
                if (removed != null)
                {
                    // Deferring the job keeps the same work from running twice at once; the job
                    // goes back on the queue after this pass.
                    if (queueManager.IsThereAMatchingProcessingJob(removed, ctx))
                    {
                        AddJobToDupeList(removed);
                    }
                    else
                    {
                        Process(ctx, removed);
                    }
                }
                // This is true even for a deferred duplicate, so the loop keeps going without
                // sleeping.
                return removed != null;
            }
        }

        void AddJobToDupeList(PolicyQueueJob dupeToAdd)
        {
            // The copy keeps the Id, resets the status to unprocessed and appends "D-" to
            // DebugNotes. For example, a job taken in CleanUp ends up with "CU-D-".
            _dupeJobsToReAdd.Add(new PolicyQueueJob
            {
                Id = dupeToAdd.Id,
                EmployeeId = dupeToAdd.EmployeeId,
                DebugNotes = dupeToAdd.DebugNotes + "D-",
                RangeStartDate = dupeToAdd.RangeStartDate,
                RangeStopDate = dupeToAdd.RangeStopDate,
                Status = (short) QueueJobStatus.Unprocessed,
                ModifiedOn = DateTime.UtcNow
            });
        }

        void CleanUp()
        {
            using (var queueManager = new QueueManager())
            using (var ctx = new PolicyQueueRepository())
            {
                // Only Processing and Complete jobs are acted on; old jobs in any other status are
                // left in place.
                var oldJobs = queueManager.IsThereAnOldJob(ctx);
                foreach (var job in oldJobs)
                {
                    switch ((QueueJobStatus) job.Status)
                    {
                        case QueueJobStatus.Processing:
                            // We really don't know if we need to re-queue this so...
                            // delete it and re-queue this guy we didn't know about anyway
                            queueManager.DeleteJob(ctx, job.Id);
                            // This overwrites any earlier notes before the copy is made.
                            job.DebugNotes = "CU-";
                            AddJobToDupeList(job);
                            break;
                        case QueueJobStatus.Complete:
                            queueManager.DeleteJob(ctx, job.Id);
                            break;
                    }
                }
            }
        }

        void EnqueueDuplicatesThatWereSkipped()
        {
            // The loop walks a copy so that items can be removed as it goes. Each job is removed
            // before it is enqueued, so if Enqueue throws, that job is lost and the remaining jobs
            // wait for the next pass.
            var dupes = _dupeJobsToReAdd.ToArray();
            foreach (var dupeToReAdd in dupes)
            {
                _dupeJobsToReAdd.Remove(dupeToReAdd);
                using (var queueManager = new QueueManager())
                {
                    queueManager.Enqueue(dupeToReAdd);
                }
            }
        }

        void Process(PolicyQueueRepository ctx, PolicyQueueJob removed)
        {
            using (var queueManager = new QueueManager())
            {
                // The job is marked as processing before it runs, so IsThereAMatchingProcessingJob
                // can see it.
                queueManager.MarkJobAsProcessing(ctx, removed);
            }
            
            // The job becomes complete only when ProcessPolicies invokes the handler built by
            // OnSuccess.
            ProcessPolicies.Run(removed.EmployeeId, removed.RangeStartDate, removed.RangeStopDate, OnSuccess(removed.Id));
        }

        /// <summary>
        /// The job id is captured in a closure; the handler ignores its sender and args.
        /// </summary>
        RunWorkerCompletedEventHandler OnSuccess(Guid jobId)
        {
            return (o, args) =>
            {
                using (var queueManager = new QueueManager())
                {
                    queueManager.MarkJobAsComplete(jobId);
                }
            };
        }

        public static void Enqueue(Guid employeeGuid, DayOfWeek startOfWeek, DateTime startDate, DateTime stopDate)
        {
            var fromDate = startDate.Date;
            // Each pass builds one period around fromDate, queues it and moves on to the day after
            // that period's end. Periods therefore do not overlap, and the last one may run past
            // stopDate.
            while (fromDate <= stopDate.Date)
            {
                DateTime fromDt = DateTimeMethods.SetDateToDayOfWeek(startOfWeek, fromDate, -1, false).Date;
                DateTime toDt;
                toDt = DateTimeMethods.SetDateToDayOfWeek(startOfWeek, fromDate, 1, true).AddDays(-1).Date;

                using (var queryRepo = new PolicyQueryRepository())
                {
                    // For employees who use two-week weekly overtime, AlignTo2Weeks may change
                    // fromDt and toDt through ref, and its return value is saved back to
                    // WeeklyOT2WeekDate.
                    if (queryRepo.TwoWeekWeeklyOvertimeIsUsed(employeeGuid))
                    {
                        using (var settings = new Settings())
                            settings.WeeklyOT2WeekDate = DateTimeMethods.AlignTo2Weeks(settings.StartPayWeek, settings.WeeklyOT2WeekDate, ref fromDt, ref toDt);
                    }
                }
                
                EnqueuePayPeroid(employeeGuid, fromDt, toDt);
                // Continuing from toDt lets a period widened by the alignment decide where the
                // next period starts.
                fromDate = toDt.AddDays(1);
            }
        }

        static void EnqueuePayPeroid(Guid employeeGuid, DateTime startDate, DateTime stopDate)
        {
            // Each period gets a new job Id, even when the same employee and range are already
            // queued.
            var job = new PolicyQueueJob
            {
                Id = Guid.NewGuid(),
                EmployeeId = employeeGuid,
                RangeStartDate = startDate,
                RangeStopDate = stopDate,
                Status = (short) QueueJobStatus.Unprocessed,
                ModifiedOn = DateTime.UtcNow
            };

            using (var queueManager = new QueueManager())
            {
                queueManager.Enqueue(job);
            }
        }

        public static void Enqueue(Guid employeeGuid, DayOfWeek startOfWeek, DateTime workDate)
        {
            DateTime fromDt = DateTimeMethods.SetDateToDayOfWeek(startOfWeek, workDate, -1, false).Date;
            // A single period is built around workDate and handed to the range overload, which may
            // split or align it further.
            DateTime toDt = DateTimeMethods.SetDateToDayOfWeek(startOfWeek, workDate.AddDays(1), 1, true).AddDays(-1).Date;

            Enqueue(employeeGuid, startOfWeek, fromDt, toDt);
        }

        public static void Enqueue(DataView checkedEmployees, DayOfWeek startOfWeek, DateTime startDate, DateTime stopDate)
        {
            var empList = new List<Guid>();

            foreach (DataRowView row in checkedEmployees)
            {
                // Each row needs an employeeGUID value that parses as a Guid. Otherwise Guid.Parse
                // throws and nothing is queued for any row.
                var id = Guid.Parse(row["employeeGUID"].ToString());
                empList.Add(id);
            }

            var bulk = new BulkEnqueue();
            // Queuing for the collected employees is handed to BulkEnqueue.
            bulk.Start(empList, startOfWeek, startDate, stopDate);
        }
    }
}
