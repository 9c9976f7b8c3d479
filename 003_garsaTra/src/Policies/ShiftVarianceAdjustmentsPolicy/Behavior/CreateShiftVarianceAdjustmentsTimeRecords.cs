/*
 * Turns one shift's time records for a day into extra records covering the minutes by which work
 * started or ended away from the shift's defined times. ForDate tests whether the earliest start
 * falls inside the start variance window and whether the latest stop falls inside the stop window.
 * Each window is built from the shift time and the rule's before and after minute strings. When a
 * test passes, the matching Calculate method examines each candidate record and works out a span
 * for a late start, an early stop, or time worked outside the shift. It hands that span, with the
 * source record, to TimeRecordBuilder, and start and stop results are returned in one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.Models;

namespace garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.Behavior
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    public class CreateShiftVarianceAdjustmentsTimeRecords
    {
        /// <summary>
        /// Holds a shift's defined start and end as full DateTimes on the worked dates, plus its
        /// records. As a struct it is copied on each call, but the list inside it is shared.
        /// </summary>
        public struct ShiftAndTimeRecords
        {
            public Guid ShiftGuid;
            public DateTime ShiftStartTime;
            public DateTime ShiftEndTime;

            public List<TimeRecord> ShiftTimeRecords { get; set; }
        }

        public IEnumerable<TimeRecord> ForDate(ShiftAndTimeRecords shift, ShiftVarianceAdjustmentRule matchingRule)
        {
            var shiftedRecords = new List<TimeRecord>();

            // A null StartDate sorts first. If any record lacks a start, the null check below
            // fails and no start adjustment is made.
            var firstRecordForDay = shift.ShiftTimeRecords.OrderBy(x => x.StartDate).FirstOrDefault();
            if (firstRecordForDay != null)
            {
                //start
                if (firstRecordForDay.StartDate != null)
                {
                    // Example: a shift start of 08:00 with before "15" and after "10" gives a
                    // window of 07:45 to 08:10. A first start at 08:07 passes; one at 08:20 does
                    // not.
                    if (IsStartWithinShiftVariance(firstRecordForDay.StartDate.Value, shift, matchingRule))
                    {
                        var startAdjustedTimeRecords = CalculateShiftStartAdjustments(shift, matchingRule, firstRecordForDay);
                        shiftedRecords.AddRange(startAdjustedTimeRecords);
                    }
                }
            }

            // Null stops sort first, so the last element carries the latest stop whenever at least
            // one record has a stop.
            var lastRecordForDay = shift.ShiftTimeRecords.OrderBy(x => x.StopDate).LastOrDefault();
            if (lastRecordForDay != null)
            {
                //stop
                if (lastRecordForDay.StopDate != null)
                {
                    if (IsStopWithinShiftVariance(lastRecordForDay.StopDate.Value, shift, matchingRule))
                    {
                        var endAdjustedTimeRecords = CalculateShiftEndAdjustments(shift, matchingRule, lastRecordForDay);
                        shiftedRecords.AddRange(endAdjustedTimeRecords);
                    }
                }
            }

            return shiftedRecords;
        }

        private IEnumerable<TimeRecord> CalculateShiftStartAdjustments(ShiftAndTimeRecords shift, ShiftVarianceAdjustmentRule matchingRule, TimeRecord firstRecordForDay)
        {
            var itemList = new List<TimeRecord>();
            var recordsWithinStartShiftAdjust = GetTimeRecordsWithinStartShiftVariance(shift, matchingRule);
            foreach (var timeRecord in recordsWithinStartShiftAdjust)
            {
                // Reading StartDate.Value here relies on the candidate filter, which keeps only
                // records that have a start.
                var startIsBeforeShiftTime = (timeRecord.StartDate.Value < shift.ShiftStartTime);
                var stopIsEarlierThanShiftTime = (timeRecord.StopDate.HasValue && timeRecord.StopDate.Value <= shift.ShiftStartTime);
                var startIsLaterThanShiftTime = (timeRecord.StartDate.Value > shift.ShiftStartTime);

                var adjustBy = 0;
                var isProcessingTotalFromStart = false;

                TimeRecordTimeValues startStopTimes = null;

                // Late start: only the day's first record qualifies. A shift start of 08:00 and an
                // actual start of 08:07 give adjustBy 7 and a span of 08:00–08:07, with
                // isProcessingTotalFromStart set.
                if (timeRecord == firstRecordForDay && startIsLaterThanShiftTime)
                {
                    isProcessingTotalFromStart = true;
                    // The difference uses TimeOfDay only, so the date parts never enter adjustBy.
                    adjustBy = (int)(timeRecord.StartDate.Value.TimeOfDay - shift.ShiftStartTime.TimeOfDay).TotalMinutes;

                    startStopTimes = new TimeRecordTimeValues
                                      {
                                          StartDate = shift.ShiftStartTime,
                                          StopDate = shift.ShiftStartTime.AddMinutes(adjustBy)
                                      };
                }
                else if (startIsBeforeShiftTime)
                {
                    isProcessingTotalFromStart = false;

                    if (stopIsEarlierThanShiftTime)
                    {
                        // The record lies wholly before the shift, so its full length is used. For
                        // example, 07:40–07:55 before an 08:00 start gives 15 minutes over the
                        // same span.
                        adjustBy = (int)(timeRecord.StopDate.Value.TimeOfDay - timeRecord.StartDate.Value.TimeOfDay).TotalMinutes;

                        startStopTimes = new TimeRecordTimeValues
                                      {
                                          StartDate = timeRecord.StartDate.Value,
                                          StopDate = timeRecord.StartDate.Value.AddMinutes(adjustBy)
                                      };
                    }
                    else {
                        // The record crosses the shift start, so only the part before it counts.
                        // For example, 07:50–12:00 gives 10 minutes, spanning 07:50–08:00.
                        adjustBy = (int)(shift.ShiftStartTime.TimeOfDay - timeRecord.StartDate.Value.TimeOfDay).TotalMinutes;

                        startStopTimes = new TimeRecordTimeValues
                                      {
                                          StartDate = timeRecord.StartDate.Value,
                                          StopDate = timeRecord.StartDate.Value.AddMinutes(adjustBy)
                                      };
                    }

                }

                // A zero-minute span is dropped. A record that matches neither branch adds
                // nothing, such as one starting exactly at the shift start or a later record
                // starting after it.
                if (startStopTimes != null && adjustBy != 0)
                {
                    itemList.Add(TimeRecordBuilder.NewShiftVarianceAdjustmentTimeRecord(isProcessingTotalFromStart, startStopTimes, timeRecord));
                }
            }
            return itemList;
        }

        private static IEnumerable<TimeRecord> GetTimeRecordsWithinStartShiftVariance(ShiftAndTimeRecords shift, ShiftVarianceAdjustmentRule matchingRule)
        {
            // The bounds are recomputed, with the rule strings parsed again, for each record
            // tested.
            return shift.ShiftTimeRecords.Where(x => x.StartDate.HasValue && (x.StartDate.Value >= EarliestTimeAllowedToAdjustStart(shift, matchingRule) || x.StartDate.Value <= LatestTimeAllowedToAdjustStart(shift, matchingRule)));
        }

        private bool IsStartWithinShiftVariance(DateTime timeOfDay, ShiftAndTimeRecords shift, ShiftVarianceAdjustmentRule matchingRule)
        {
            var earliestTimeAllowedToAdjust = EarliestTimeAllowedToAdjustStart(shift, matchingRule);
            var latestTimeAllowedToAdjust = LatestTimeAllowedToAdjustStart(shift, matchingRule);

            // Both bounds are inclusive and are compared as full DateTimes despite the parameter
            // name, so the date matters as well as the time.
            return timeOfDay >= earliestTimeAllowedToAdjust && timeOfDay <= latestTimeAllowedToAdjust;
        }

        private static DateTime EarliestTimeAllowedToAdjustStart(ShiftAndTimeRecords shift, ShiftVarianceAdjustmentRule matchingRule)
        {
            // Int32.Parse throws on a value that is not a whole number; HasShiftVarianceRules only
            // ensures the value is non-empty.
            return shift.ShiftStartTime.AddMinutes(-Int32.Parse(matchingRule.ShiftStartVarianceBefore));
        }

        private static DateTime LatestTimeAllowedToAdjustStart(ShiftAndTimeRecords shift, ShiftVarianceAdjustmentRule matchingRule)
        {
            return shift.ShiftStartTime.AddMinutes(Int32.Parse(matchingRule.ShiftStartVarianceAfter));
        }

        private IEnumerable<TimeRecord> CalculateShiftEndAdjustments(ShiftAndTimeRecords shift, ShiftVarianceAdjustmentRule matchingRule, TimeRecord lastTimeRecordForDay)
        {
            List<TimeRecord> itemList = new List<TimeRecord>();
            var recordsWithinEndShiftAdjust = GetTimeRecordsWithinEndShiftVariance(shift, matchingRule);
            foreach (var timeRecord in recordsWithinEndShiftAdjust)
            {
                var stopIsEarlierThanShiftTime = timeRecord.StopDate.Value < shift.ShiftEndTime;
                var stopIsLaterThanShiftTime = timeRecord.StopDate.Value > shift.ShiftEndTime;
                var startIsLaterThanOrEqualToShiftTime = (timeRecord.StartDate.HasValue && timeRecord.StartDate.Value >= shift.ShiftEndTime);
    
                var adjustBy = 0;
                var isProcessionTotalUpToEnd = false;

                TimeRecordTimeValues startStopTimes = null;

                // Early stop: only the day's last record qualifies. A shift end of 17:00 and a
                // stop of 16:55 give adjustBy 5 and a span of 16:55–17:00, with
                // isProcessionTotalUpToEnd set.
                if (timeRecord == lastTimeRecordForDay && stopIsEarlierThanShiftTime)
                {
                    isProcessionTotalUpToEnd = true;
                    adjustBy = (int)(shift.ShiftEndTime.TimeOfDay - timeRecord.StopDate.Value.TimeOfDay).TotalMinutes;

                    startStopTimes = new TimeRecordTimeValues
                                      {
                                          StartDate = timeRecord.StopDate.Value,
                                          StopDate = timeRecord.StopDate.Value.AddMinutes(adjustBy)
                                      };
                }
                else if (stopIsLaterThanShiftTime)
                {
                    isProcessionTotalUpToEnd = false;

                    // The record lies wholly after the shift end, so its full length counts. For
                    // example, 17:10–17:30 gives 20 minutes.
                    if (startIsLaterThanOrEqualToShiftTime)
                    {
                        adjustBy = (int)(timeRecord.StopDate.Value.TimeOfDay - timeRecord.StartDate.Value.TimeOfDay).TotalMinutes;
                        startStopTimes = new TimeRecordTimeValues
                                      {
                                          StartDate = timeRecord.StartDate.Value,
                                          StopDate = timeRecord.StartDate.Value.AddMinutes(adjustBy)
                                      };
                    }
                    else
                    {
                        // The record crosses the shift end, so only the overrun counts, measured
                        // back from the stop. For example, 12:30–17:12 gives 12 minutes, spanning
                        // 17:00–17:12.
                        adjustBy = (int)(timeRecord.StopDate.Value.TimeOfDay - shift.ShiftEndTime.TimeOfDay).TotalMinutes;
                        startStopTimes = new TimeRecordTimeValues
                                      {
                                          StartDate = timeRecord.StopDate.Value.AddMinutes(-adjustBy),
                                          StopDate = timeRecord.StopDate.Value,
                                      };
                    }
                }

                // As at the start, zero spans are dropped. A stop exactly at the shift end, or a
                // record other than the last that stops early, adds nothing.
                if (startStopTimes != null && adjustBy != 0)
                {
                    itemList.Add(TimeRecordBuilder.NewShiftVarianceAdjustmentTimeRecord(isProcessionTotalUpToEnd, startStopTimes, timeRecord));
                }
            }

            return itemList;
        }

        private static IEnumerable<TimeRecord> GetTimeRecordsWithinEndShiftVariance(ShiftAndTimeRecords shift, ShiftVarianceAdjustmentRule matchingRule)
        {
            // Only records with a StopDate pass, which the StopDate.Value reads in the loop rely
            // on.
            return shift.ShiftTimeRecords.Where(x => x.StopDate.HasValue && (x.StopDate.Value >= EarliestTimeAllowedToAdjustStop(shift, matchingRule) || x.StopDate.Value <= LatestTimeAllowedToAdjustStop(shift, matchingRule)));
        }

        private bool IsStopWithinShiftVariance(DateTime timeOfDay, ShiftAndTimeRecords shift, ShiftVarianceAdjustmentRule matchingRule)
        {
            var earliestTimeAllowedToAdjust = EarliestTimeAllowedToAdjustStop(shift, matchingRule);
            var latestTimeAllowedToAdjust = LatestTimeAllowedToAdjustStop(shift, matchingRule);

            return timeOfDay >= earliestTimeAllowedToAdjust && timeOfDay <= latestTimeAllowedToAdjust;
        }

        private static DateTime EarliestTimeAllowedToAdjustStop(ShiftAndTimeRecords shift, ShiftVarianceAdjustmentRule matchingRule)
        {
            // Example: a shift end of 17:00 with before "5" and after "15" gives a stop window of
            // 16:55 to 17:15.
            return shift.ShiftEndTime.AddMinutes(-Int32.Parse(matchingRule.ShiftStopVarianceBefore));
        }

        private static DateTime LatestTimeAllowedToAdjustStop(ShiftAndTimeRecords shift, ShiftVarianceAdjustmentRule matchingRule)
        {
            return shift.ShiftEndTime.AddMinutes(Int32.Parse(matchingRule.ShiftStopVarianceAfter));
        }
    }
}
