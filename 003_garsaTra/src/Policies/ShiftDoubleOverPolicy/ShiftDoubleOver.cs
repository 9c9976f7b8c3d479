/*
 * Tests whether a work date's time records reach twice a shift's paid length, finds the record and
 * instant where positive time reaches one shift length, and cuts that record in two there. Lengths
 * are in minutes: EndTime minus StartTime, less LunchDuration, compared with summed record
 * TimeSpan values. FindRecordAndTimeToSplitOn feeds SplitRecord, which truncates the found record
 * and adds the remainder to the repository. SetPayCodeAfterSplitPoint then reassigns pay codes on
 * records starting at or after the split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;

namespace garsaTra.Policies.ShiftDoubleOverPolicy
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    using TimeRecordType = garsaTra.Common.TimeRecordType;
    public class ShiftDoubleOver
    {
        /// <summary>
        /// Returns false for a null or empty sequence. Otherwise it sums every TimeSpan that has a
        /// value, negative ones included, against twice the shift length. Example: 9:00–17:00 with
        /// a 60-minute lunch gives 420, so records totaling 840 minutes return true.
        /// </summary>
        public bool RecordsDoubleOverShift(IEnumerable<TimeRecord> recordsOnWorkDate, Shift primaryShift)
        {
            if (recordsOnWorkDate == null || !recordsOnWorkDate.Any())
            {
                return false;
            }

            var shiftLength = (primaryShift.EndTime - primaryShift.StartTime).TotalMinutes - primaryShift.LunchDuration;
            var doubleOverThreshold = (2 * shiftLength);
            var summedTimeSpan = (double)0;

            foreach (var timeRecord in recordsOnWorkDate)
            {
                if (timeRecord.TimeSpan.HasValue)
                {
                    summedTimeSpan += timeRecord.TimeSpan.Value;
                }                
            }

            return summedTimeSpan >= doubleOverThreshold;
        }

        /// <summary>
        /// Searches for the instant where positive time reaches the threshold, then widens the
        /// threshold by negative-multiplier records that start before it, and searches again. It
        /// repeats until a pass finds no new such record or the threshold is never reached.
        /// appliedNegativeRecords counts each record once, which ends the loop. Returns null if the
        /// threshold is not reached, in which case splitPoint is DateTime.MinValue.
        /// </summary>
        public TimeRecord FindRecordAndTimeToSplitOn(IEnumerable<TimeRecord> recordsToSplit, Shift primaryShift, out DateTime splitPoint)
        {
            // Starts at one shift length, e.g. 420 minutes.
            var thresholdToSplitOn = (primaryShift.EndTime - primaryShift.StartTime).TotalMinutes - primaryShift.LunchDuration;

            var appliedNegativeRecords = new HashSet<TimeRecord>();

            bool recordSplitsIncludeNegativeTimeRecords;
            TimeRecord splitRecord;

            do
            {
                // Each pass rescans from the start, so recordsToSplit must yield the same records
                // in the same order on every enumeration.
                splitRecord = FindPotentialRecordAndTimeToSplitOn(recordsToSplit, thresholdToSplitOn, out splitPoint);

                // MinValue means the total never reached the threshold, so no negative records are
                // checked and the loop ends.
                if (splitPoint != DateTime.MinValue)
                {   
                    double thresholdOffset;
                    // Example: with a split at 16:00 and a negative-multiplier record starting at
                    // 14:00 whose TimeSpan is -30, the offset is +30. The threshold moves from 420
                    // to 450 and the next pass finds a later split.
                    recordSplitsIncludeNegativeTimeRecords = SplitPointIncludesNegativeRecords(recordsToSplit, 
                                                                                            splitPoint,
                                                                                            appliedNegativeRecords,
                                                                                            out thresholdOffset);
                    //Negative split point would have changed the point needed to split for double OT.
                    thresholdToSplitOn += thresholdOffset;
                }
                else
                {
                    recordSplitsIncludeNegativeTimeRecords = false;
                }
            }
            while (recordSplitsIncludeNegativeTimeRecords);

            //DOT only applies if there's more than one record to split, therefore if the StopDate of the split
            //record is equal to the splitPoint then there's only one record on the workDate and thus DOT doesn't apply
            if (splitRecord != null && splitRecord.StopDate == splitPoint)
            {
                splitRecord = null;
            }

            return splitRecord;
        }

        /// <summary>
        /// Adds only positive TimeSpan values, in sequence order. The first record whose running
        /// total reaches the threshold is returned, with the split backed off from its StopDate by
        /// the overshoot. Example: with threshold 420, records of 300 and 180 minutes total 480 at
        /// the second record, so the split is 60 minutes before its StopDate.
        /// </summary>
        private TimeRecord FindPotentialRecordAndTimeToSplitOn(IEnumerable<TimeRecord> recordsToSplit, double thresholdToSplitOn, out DateTime splitPoint)
        {
            splitPoint = DateTime.MinValue;
            var totalTimeSpanThusFar = (double) 0;

            TimeRecord timeRecordToUseAsSplitPoint = null;

            var recordCollectionIterator = recordsToSplit.GetEnumerator();
            while (recordCollectionIterator.MoveNext() && timeRecordToUseAsSplitPoint == null)
            {
                var record = recordCollectionIterator.Current;
                if (record.TimeSpan.HasValue && record.TimeSpan > 0)
                {
                    totalTimeSpanThusFar += record.TimeSpan.Value;

                    if (totalTimeSpanThusFar >= thresholdToSplitOn)
                    {
                        timeRecordToUseAsSplitPoint = record;
                        splitPoint = record.StopDate.Value.AddMinutes(-1 * (totalTimeSpanThusFar - thresholdToSplitOn));
                    }
                }
            }

            return timeRecordToUseAsSplitPoint;
        }

        /// <summary>
        /// Collects negative-multiplier records that start before the split and are not yet in
        /// appliedNegativeRecords, and adds them to that set. The offset is the negated sum of
        /// their TimeSpan values, with a missing value counting as 0. Returns false with offset 0
        /// when none are new.
        /// </summary>
        private bool SplitPointIncludesNegativeRecords(IEnumerable<TimeRecord> recordsToSplit, 
                                                        DateTime splitPoint,
                                                        HashSet<TimeRecord> appliedNegativeRecords, 
                                                        out double thresholdOffset)
        {   
            var negativeRecordsBeforeSplitPoint = recordsToSplit.Where(timeRecord => timeRecord.TimeSpanMultiplier < 0
                                                                                     && !appliedNegativeRecords.Contains(timeRecord)
                                                                                     && timeRecord.StartDate < splitPoint)
                                                                .ToList();
            thresholdOffset = -1 * negativeRecordsBeforeSplitPoint.Sum(x => x.TimeSpan.GetValueOrDefault());
            negativeRecordsBeforeSplitPoint.ForEach(x => appliedNegativeRecords.Add(x));

            return negativeRecordsBeforeSplitPoint.Count > 0;
        }

        /// <summary>
        /// Sets payCodeGuid, possibly null, on each record starting at or after the split, except
        /// records whose pay code was changed by hand or whose multiplier is DayOT. A record made
        /// by SplitRecord starts exactly at splitPoint, so it qualifies when it is in the sequence
        /// passed.
        /// </summary>
        public 
            void SetPayCodeAfterSplitPoint(IEnumerable<TimeRecord> recordsOnWorkDate, 
                                            DateTime splitPoint, 
                                            Guid? payCodeGuid)
        {
            var recordsAfterSplitPoint = recordsOnWorkDate.Where(x => x.StartDate >= splitPoint);
            foreach (var timeRecord in recordsAfterSplitPoint)
            {
                if ( !timeRecord.PayCodeGuidManuallyChanged
                    && timeRecord.TimeSpanMultiplier != (short)TimeRecordBehavior.DayOT)
                {
                    timeRecord.PayCodeGuid = payCodeGuid;
                }
            }
        }

        /// <summary>
        /// The new Normal record runs from splitPoint to the original StopDate, copying the
        /// original's identity, shift, sites, activities and pay code. Both halves get the
        /// policyStatusMask bits. Regular holds each side's hours: 14:00–18:00 split at 16:30 gives
        /// 2.5 on the original and 1.5 on the new record.
        /// </summary>
        public TimeRecord SplitRecord(PolicyQueryRepository repository, TimeRecord timeRecordToSplit, DateTime splitPoint, PolicyMask policyStatusMask)
        {
            //NOTE: "Regular" hours are used to merely store the amount of time the employee worked before the split point
            //      Then when the record is added to the database, proper logic for regular/ot time calculation takes place

            //Create the new time record and then modify the timeRecordToSplit properties
            var splitTimeRecord = new TimeRecord
                                    {
                                        TimeRecordGuid = Guid.NewGuid(),
                                        TimeRecordTypeId = (short)TimeRecordType.Normal,
                                        //Same Employee
                                        EmployeeGuid = timeRecordToSplit.EmployeeGuid,

                                        //Same WorkDate
                                        WorkDate = timeRecordToSplit.WorkDate,

                                        //Same Shift
                                        ShiftGuid = timeRecordToSplit.ShiftGuid,
                                        ShiftGuidManuallyChanged = timeRecordToSplit.ShiftGuidManuallyChanged,

                                        //Same Starting SiteGuid/ActivityGuid as the original record
                                        StartSiteGuid = timeRecordToSplit.StartSiteGuid,
                                        StartActivityGuid = timeRecordToSplit.StartActivityGuid,
                                        StartClockDate = null,
                                        StartDate = splitPoint,
                                        StartDateTypeId = (short)DateType.ProcessCalculateConfirmed,

                                        //Same Stopping SiteGuid/ActivityGuid as the original record
                                        StopSiteGuid = timeRecordToSplit.StopSiteGuid,
                                        StopActivityGuid = timeRecordToSplit.StopActivityGuid,
                                        StopClockDate = timeRecordToSplit.StopClockDate,
                                        StopDate = timeRecordToSplit.StopDate,
                                        StopDateTypeId = (short)DateType.ProcessCalculateConfirmed,

                                        Comments = "Shift Double-Over policy generated record",
                                        Reconciled = 0,
                                        Status = (short) TimeRecordStatus.Normal,
                                        TimeSpanMultiplier = (short) TimeRecordBehavior.Normal,
                                        PolicyStatus = timeRecordToSplit.PolicyStatus | (long) policyStatusMask,
                                        Exported = false,

                                        PayCodeGuid = timeRecordToSplit.PayCodeGuid,
                                        PayCodeGuidManuallyChanged = timeRecordToSplit.PayCodeGuidManuallyChanged,
                                        Regular = (decimal) (timeRecordToSplit.StopDate.Value - splitPoint).TotalHours,
                                        Ot1 = 0,
                                        Ot2 = 0,
                                    };

            // The clock stop now belongs only to the new record, since the original ends at the
            // computed split.
            timeRecordToSplit.StopClockDate = null;
            timeRecordToSplit.StopDate = splitPoint;
            timeRecordToSplit.StopDateTypeId = (short)DateType.ProcessCalculateConfirmed;
            timeRecordToSplit.PolicyStatus |= (long) policyStatusMask;
            // Uses the already-moved end; StartDate must have a value or .Value throws.
            timeRecordToSplit.Regular = (decimal) (splitPoint - timeRecordToSplit.StartDate.Value).TotalHours;

            // Only the new record is added here; the original is changed in place.
            repository.Add(splitTimeRecord);

            return splitTimeRecord;
        }
    }
}
