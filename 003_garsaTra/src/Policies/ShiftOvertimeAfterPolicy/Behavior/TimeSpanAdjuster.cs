/*
 * Turns an overtime start time into a time-of-day span, adding one day when it falls before the
 * shift's start.
 */
using System;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.Policies.ShiftOvertimeAfterPolicy.Behavior
{
    public class TimeSpanAdjuster
    {
        public virtual TimeSpan SetTimeSpanDateModifier(DateTime otDateTime, Shift shift)
        {
            var shiftStartTimeSpan = shift != null ? new TimeSpan(shift.StartTime.Hour, shift.StartTime.Minute, shift.StartTime.Second) : new TimeSpan();

            var otAfterTimeSpan = new TimeSpan(otDateTime.Hour, otDateTime.Minute, otDateTime.Second);

            var otAfterTimeSpanWithDayModifiedInServerTime = otAfterTimeSpan;

            // Example: for a shift starting 22:00 and OT starting 02:00, the result is 26:00; a
            // null shift counts as starting at 00:00.
            if (otAfterTimeSpan < shiftStartTimeSpan)
            {
                otAfterTimeSpanWithDayModifiedInServerTime = otAfterTimeSpan.Add(new TimeSpan(1, 0, 0, 0));
            }
            return otAfterTimeSpanWithDayModifiedInServerTime;
        }        
    }
}
