/*
 * Periodically finds employees whose time records in a pay-period window look unprocessed or
 * inconsistent, and queues them for a policy rerun. A timer created in Start calls
 * RunErrorChecker. RunErrorChecker skips the run while policies are running or a previous pass is
 * active. Otherwise it makes two passes: a zero-week window checked for hour mismatches, then a
 * wider window checked for records with missing pay buckets or zero policy status. Each pass
 * writes the shared _startDate/_stopDate fields, which FindErrorsAndRunPolicies then reads, so
 * SetStartStopDates must run first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using garsaTra.Common;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.ExtensionMethods;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Logging;
using garsaTra.PolicyQueue;
using garsaTra.DataLayer;

namespace garsaTra.Policies
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    public class PolicyErrorChecker : IProcess
    {
        /// <summary>
        /// Created by Start; fires first after 5 seconds, then once per configured interval.
        /// </summary>
        private System.Threading.Timer _processTimer;
        private DateTime _startDate;
        private DateTime _stopDate;
        private Settings _settings;

        public PolicyErrorChecker()
        {
            _settings = new Settings();
        }
        /// <summary>
        /// Static, so the busy flag is shared by every instance, not just this one.
        /// </summary>
        public static bool IsProcessing {get; set;}
        public event System.Action Finished;

        #region IProcess Members
        public void Start()
        {
            Log.Verbose("PolicyErrorChecker started.");

            // Releases any earlier timer so a repeated Start does not leave two timers firing.
            Dispose();

            int checkIntervalInMinutes = _settings.PolicyErrorCheckerIntervalInMinutes;

            // A 15-minute setting gives a period of 900000 ms; a setting of 0 gives period 0, so
            // the timer fires only once.
            _processTimer = new System.Threading.Timer(RunErrorChecker, null, 5000, checkIntervalInMinutes * 60000);
        }

        private void SetStartStopDates(bool currentWeekOnly = false)
        {
            // Zero weeks back keeps the window at the current pay week before alignment.
            int timeSpan = currentWeekOnly ? 0 : _settings.PolicyErrorCheckerTimeSpanInWeeks;

            // Moves back timeSpan*7 days (4 weeks is 28 days) and then adjusts to a StartPayWeek
            // day; .Date drops the time of day.
            _startDate = _settings.StartPayWeek.SetDateToDayOfWeek(DateTime.Now.Subtract(new TimeSpan(timeSpan * 7, 0, 0, 0)), -1, false).Date;
            // The stop date is the day before the date SetDateToDayOfWeek returns from now.
            _stopDate = _settings.StartPayWeek.SetDateToDayOfWeek(DateTime.Now, 1, true).AddDays(-1).Date;

            // Both dates are passed by ref and may be widened to match the two-week overtime cycle
            // anchored at WeeklyOT2WeekDate.
            DateTimeMethods.AlignTo2Weeks(_settings.StartPayWeek, _settings.WeeklyOT2WeekDate, ref _startDate, ref _stopDate);
        }

        public void Dispose()
        {
            if (_processTimer != null)
                _processTimer.Dispose();
            _processTimer = null;
        }
        #endregion

        #region Main Port
        private void RunErrorChecker(Object state)
        {
            if (ShouldRunErrorChecker())
            {
                IsProcessing = true;

                // Order matters: each SetStartStopDates call overwrites the window that the
                // following FindErrorsAndRunPolicies call reads.
                SetStartStopDates(true);
                FindErrorsAndRunPolicies(true);

                SetStartStopDates();
                FindErrorsAndRunPolicies();

                // Persists the last-run time and error flag; the second pass has overwritten the
                // flag written by the first.
                _settings.Save();

                IsProcessing = false;

                // Raised only after a pass that actually ran, not after a skipped tick.
                if( Finished != null)
                    Finished.Invoke();
            }
            else
            {
                Log.Verbose("PolicyErrorChecker cannot run while policies are running.");
            }
        }

        private bool ShouldRunErrorChecker()
        {
            // Reloads first so PoliciesRunning reflects the currently stored value rather than the
            // value cached at construction.
            _settings.Reload();

            return !_settings.PoliciesRunning && !IsProcessing;
        }

        private void FindErrorsAndRunPolicies(bool allEmployees = false)
        {
            using (Employees employees = new Employees())
            {
                try
                {
                    DataTable dt;

                    // True selects the hour-mismatch query; false selects the missing-value/status
                    // query.
                    if(allEmployees)
                        dt = GetEmployeeGuidsForEmployeesWithNonMatchingTimeSpans(_startDate, _stopDate);
                    else
                        dt = GetEmployeeGuidsForEmployeesWithPolicyErrors(_startDate, _stopDate);

                    _settings.PolicyErrorCheckerLastRunDate = DateTime.Now;

                    // The query helpers return null after a failure, so Rows throws here and the
                    // exception is handled by the catch below.
                    if (dt.Rows.Count == 0)
                    {
                        Log.Verbose("PolicyErrorChecker found no time records with errors in the date range {0} to {1} ", _startDate, _stopDate);
                        _settings.FoundErrorsLastTimeErrorCheckerRan = false;
                    }
                    else
                    {
                        Log.Verbose("PolicyErrorChecker found {0} time records with errors in the date range {1} to {2}", dt.Rows.Count, _startDate, _stopDate);

                        _settings.FoundErrorsLastTimeErrorCheckerRan = true;

                        // Parses each EmployeeGUID column value from its string form.
                        IEnumerable<Guid> employeeGuids = from DataRow row in dt.Rows
                                                          select new Guid(row["EmployeeGUID"].ToString());

                        // Queues the matching employee rows with the same window that was
                        // searched.
                        PolicyQueueClient.Enqueue(employees.GetEmployees(employeeGuids).DefaultView, _settings.StartPayWeek, _startDate, _stopDate);

                        Log.Verbose("PolicyErrorChecker ran successfully.");
                    }
                }

                catch (Exception ex)
                {
                    Log.Error("PolicyErrorChecker failed to run policies.", ex);
                }
            }
        }

        #endregion

        /// <summary>
        /// Virtual so a subclass can supply another repository; each query disposes the instance it
        /// gets.
        /// </summary>
        public virtual QueryRepository LoadRepo()
        {
            return new QueryRepository();
        }

        public virtual double GetTimeSpanDiffAmount()
        {
            // Converts minutes to hours rounded to two places, e.g. 6 minutes gives 0.1.
            return Math.Round(_settings.TimeSpanDiffAmount / 60.0, 2);
        }

        public DataTable GetEmployeeGuidsForEmployeesWithNonMatchingTimeSpans(DateTime startDate, DateTime stopDate)
        {
            DataTable dt = new DataTable();

            double diffAmount = GetTimeSpanDiffAmount();

            try
            {
                using (var repo = LoadRepo())
                {
                    // One group per employee per work day, comparing hours derived from TimeSpan
                    // minutes with the sum of the Regular, OT1 and OT2 buckets.
                    var groupList = from tr in repo.GetAll<TimeRecord>()
                                    where tr.WorkDate >= startDate && tr.WorkDate <= stopDate
                                    group tr by new { EmployeeGUID = tr.EmployeeGuid, tr.WorkDate }
                                        into trGroup
                                        select new
                                        {
                                            trGroup.Key.EmployeeGUID,
                                            trGroup.Key.WorkDate,
                                            TimeSpan = trGroup.Sum(g => g.TimeSpan),
                                            HoursWorked = trGroup.Sum(g => Math.Round((double)g.TimeSpan / 60.0, 2)),
                                            Regular = trGroup.Sum(g => g.Regular ?? 0),
                                            OT1 = trGroup.Sum(g => g.Ot1 ?? 0),
                                            OT2 = trGroup.Sum(g => g.Ot2 ?? 0),
                                            SumHoursWorked = (double)trGroup.Sum(g => (g.Regular ?? 0) + (g.Ot1 ?? 0) + (g.Ot2 ?? 0))
                                        };

                   // Keeps days whose gap exceeds the threshold, e.g. 8.0 worked against 7.5 paid
                   // gives 0.5, which is above 0.1, so that employee is listed once.
                   dt = groupList.Where(tr => tr.WorkDate >= startDate && tr.WorkDate <= stopDate &&
                                               tr.HoursWorked != tr.SumHoursWorked &&
                                               Math.Round(Math.Abs(tr.HoursWorked - tr.SumHoursWorked), 2) > diffAmount)
                                          .Select(tr => new { tr.EmployeeGUID })
                                          .Distinct()
                                          .OrderBy(r => r.EmployeeGUID).CopyLinqToDataTable();
                }
            }
            catch (Exception ex)
            {
                // On failure the method returns null rather than an empty table.
                Log.Error(ex.Message, ex);
                dt.Dispose();
                dt = null;
            }
            return dt;
        }

        public DataTable GetEmployeeGuidsForEmployeesWithPolicyErrors(DateTime startDate, DateTime stopDate)
        {
            DataTable dt = new DataTable();

            try
            {
                using (var repo = LoadRepo())
                {
                    // Flags any record with a null pay bucket or a PolicyStatus of 0.
                    var list = from tr in repo.GetAll<TimeRecord>(tr => tr.WorkDate >= startDate && tr.WorkDate <= stopDate)
                               where tr.Regular == null || tr.Ot1 == null || tr.Ot2 == null || tr.PolicyStatus == 0
                               select new
                               {
                                   EmployeeGUID = tr.EmployeeGuid
                               };

                    // Returns each employee once, in no guaranteed order.
                    dt = list.Distinct().CopyLinqToDataTable();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                dt.Dispose();
                dt = null;
            }

            return dt;
        }
    }
}
