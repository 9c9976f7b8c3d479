using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies.DataLayer;
using garsaTra.Policies.ShiftOvertimeAfterPolicy.Models;
using MitaTo.DependencyResolution;

namespace garsaTra.Policies.ShiftOvertimeAfterPolicy.Behavior
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    /// <summary>
    /// Moves a shift's worked hours from Regular into Ot1 and Ot2 once the clock passes the rule's
    /// OT1After and OT2After times, for each time record of one employee in a date range.
    /// </summary>
    public class ApplyShiftOvertimeAfterPolicy
    {
        private static readonly Guid ShiftOvertimeAfterRuleGuid = new Guid("BCD9C7F4-8C5A-454D-B3D7-33927278F536");
        private GetShiftOvertimeAfterPolicyRule _getOvertimeAfterRule;

        public ApplyShiftOvertimeAfterPolicy(GetShiftOvertimeAfterPolicyRule getOvertimeAfterRule)
        {
            _getOvertimeAfterRule = getOvertimeAfterRule;
        }

        /// <summary>
        /// This method applies the "ShiftOvertimeAfter" rule to the employee's timerecords within the date range specified. 
        /// </summary>
        /// <param name="employeeGuid">Guid of employee</param>
        /// <param name="startDate">Start date to select time records on</param>
        /// <param name="endDate">End date to select time records on</param>
        public void ToTimeRecordsWithWorkDatesWithin(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            using (var repository = IoC.Get<GenericQueryRepository>())
            {
                // Records are matched on WorkDate, so a record that starts on the last day and
                // ends the next morning is still included.
                var relevantRecords = GetTimeRecordsForEmployeeWithinDateRange(employeeGuid, startDate, endDate, repository);

                foreach (var timeRecord in relevantRecords)
                {
                    // A record with no shift becomes Guid.Empty, which matches no Shift row and so
                    // is left unchanged.
                    var shiftGuid = timeRecord.ShiftGuid.GetValueOrDefault();

                    var applicableShiftOvertimeRule = _getOvertimeAfterRule.For(shiftGuid, repository);

                    var relevantShift = repository.GetAll<Shift>().FirstOrDefault(x => x.ShiftGuid == shiftGuid);

                    if (relevantShift != null)
                    {
                        // The rule is applied only if this policy group policy is enabled for the
                        // shift, even when a rule was found above.
                        using (var policyGroupPolicyValuesForTheShift = GetPolicyGroupPolicyValuesByShiftGuid(relevantShift.ShiftGuid, ShiftOvertimeAfterRuleGuid))
                        {
                            if (policyGroupPolicyValuesForTheShift.Enabled)
                            {
                                var adjustedTimeRecord = AdjustTimeRecord(timeRecord, relevantShift, applicableShiftOvertimeRule);

                                // Only the three hour buckets are copied back; AdjustTimeRecord
                                // has already changed the same tracked record, so this copy is a
                                // no-op in practice.
                                timeRecord.Regular = adjustedTimeRecord.Regular;
                                timeRecord.Ot1 = adjustedTimeRecord.Ot1;
                                timeRecord.Ot2 = adjustedTimeRecord.Ot2;
                            }
                        }
                    }
                }

                // One save covers every record changed in the loop, so a failure part way leaves
                // nothing saved.
                repository.Save();
            }
        }

        private DataLayer.PolicyGroupPolicy GetPolicyGroupPolicyValuesByShiftGuid(Guid shiftGuid, Guid ruleGuid)
        {
            var shiftPolicyGroup = new PolicyQueryRepository().GetPolicyGroupForShift(shiftGuid);

            return new DataLayer.PolicyGroupPolicy(shiftPolicyGroup.PolicyGroupID.ToString(), ruleGuid.ToString());
        }

        /// <summary>
        /// Changes the passed record in place and returns it. OT1 is moved first, then OT2 takes
        /// from Regular and Ot1 together, so the order of the two blocks matters. Throws if rule is
        /// null or StartDate, StopDate or WorkDate is missing.
        /// </summary>
        public TimeRecord AdjustTimeRecord(TimeRecord timeRecord, Shift shift, OvertimeAfterRule rule)
        {
            // Any value other than "true" in any case, including an empty setting, turns that band
            // off.
            var OT1 = rule.UseOT1.ToUpper() == "TRUE"; //Are we using OT1 Rule
            var OT2 = rule.UseOT2.ToUpper() == "TRUE"; //Are we using OT2 Rule
            // Convert.ToDateTime throws on an empty or unparsable value even when the matching
            // band is off.
            var ot1StartTime = Convert.ToDateTime(rule.OT1After);
            var ot2StartTime = Convert.ToDateTime(rule.OT2After);
            var timeSpanAdjuster = new TimeSpanAdjuster();

            var ot1AfterDateTime = timeSpanAdjuster.SetTimeSpanDateModifier(ot1StartTime, shift);
            var ot2AfterDateTime = timeSpanAdjuster.SetTimeSpanDateModifier(ot2StartTime, shift);
            var aDayInTimeSpanFormat = new TimeSpan(1, 0, 0, 0);
            // A clock-out on the day after WorkDate is pushed past 24h so it can be compared with
            // OT times that TimeSpanAdjuster has rolled into the next day. Example: 02:00 next day
            // becomes 26:00.
            var clockOutTimeSpan = timeRecord.StopDate.Value.Date > timeRecord.WorkDate.Value.Date
                ? timeRecord.StopDate.Value.TimeOfDay.Add(aDayInTimeSpanFormat)
                : timeRecord.StopDate.Value.TimeOfDay;
            
            //If an employee is clocking out before the OT1 start time then we do not want to apply any OT1 time to them. 
            //If an employee is clocking out before the OT2 start time then we do not want to apply any OT2 time to them. 
            //Otherwise we need to base our calculation on the result of the below if statements. 
            if (OT1 && ot1AfterDateTime < clockOutTimeSpan)
            {
                //If the employee clocked in after the OT1 Rule start then they had no regular time. 
                //All of their time is OT1 time.
                if (timeRecord.StartDate.Value.TimeOfDay >= ot1AfterDateTime)
                {
                    timeRecord.Ot1 = timeRecord.Ot1 + timeRecord.Regular;
                    timeRecord.Regular = 0;
                }
                else
                {
                    //Grab the total OT time from the employee. 
                    //Calculate the Regular time by subtracting the ot1StartTime - employeeClockedTime = Time the employee worked before the OT rule started.
                    //If that value is less than the regular hours, 
                    //then that will be the new regular hours and that value will be added to the OT hours.
                    var regularTime = (decimal)(ot1AfterDateTime - timeRecord.StartDate.Value.TimeOfDay).TotalHours;
                    // Example: OT1 after 17:00, clock-in 09:00, gives 8h before OT1; with Regular
                    // 10 the 2h surplus moves to Ot1. If Regular is under 8 nothing moves.
                    var regularTimeGreaterOrEqualToRecord = (timeRecord.Regular >= regularTime);

                    if (regularTimeGreaterOrEqualToRecord)
                    {
                        var regularOtTime = timeRecord.Regular - regularTime;

                        timeRecord.Ot1 = timeRecord.Ot1 + regularOtTime;
                        timeRecord.Regular = regularTime;
                    }
                }
            }

            //OT2 Percentage
            if (OT2 && ot2AfterDateTime < clockOutTimeSpan)
            {
                //If the employee clocked in after the OT2 Rule start then they had no regular or no regular or OT1 time.
                //All of their time is OT2 time.
                if (timeRecord.StartDate.Value.TimeOfDay >= ot2AfterDateTime)
                {
                    timeRecord.Ot2 = timeRecord.Ot2 + (timeRecord.Regular + timeRecord.Ot1);
                    timeRecord.Regular = 0;
                    timeRecord.Ot1 = 0;
                }
                else
                {
                    //Grab the total OT time from the employee. 
                    //Calculate the Regular time by subtracting the ot2StartTime - employeeClockedTime = Time the employee worked before the OT rule started.
                    //If that value is less than the regular hours, 
                    //then that will be the new regular hours and that value will be added to the OT hours.
                    var regularTime = (decimal)(ot2AfterDateTime - timeRecord.StartDate.Value.TimeOfDay).TotalHours;
                    // OT2 compares against Regular plus Ot1, because both count as hours worked
                    // before OT2 starts.
                    var regularTimeGreaterOrEqualToRecord = (timeRecord.Regular + timeRecord.Ot1 >= regularTime);

                    if (regularTimeGreaterOrEqualToRecord)
                    {
                        var regularOtTime = (timeRecord.Regular + timeRecord.Ot1) - regularTime;

                        timeRecord.Ot2 = timeRecord.Ot2 + regularOtTime;
                        // The OT2 surplus is taken from Ot1 first; only if Ot1 is too small does
                        // Regular drop to the pre-OT2 hours and Ot1 become zero.
                        if (timeRecord.Ot1 >= regularOtTime)
                        {
                            timeRecord.Ot1 = timeRecord.Ot1 - regularOtTime;
                        }
                        else
                        {
                            // This sets Regular to the full pre-OT2 hours, so any Ot1 worked
                            // before the OT2 time is folded back into Regular.
                            timeRecord.Regular = regularTime;
                            timeRecord.Ot1 = 0;

                        }
                    }
                }
            }

            return timeRecord;
        }

        private static List<TimeRecord> GetTimeRecordsForEmployeeWithinDateRange(Guid employeeGuid, 
                                                                                    DateTime startDate, 
                                                                                    DateTime endDate,
                                                                                    GenericQueryRepository genericQueryRepository)
        {
            return genericQueryRepository.GetAll<TimeRecord>(x => x.EmployeeGuid == employeeGuid
                                                                 && x.WorkDate >= startDate
                                                                 && x.WorkDate <= endDate)
                                                              .ToList();
        }
    }
}
