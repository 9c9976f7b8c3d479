/*
 * Checks the arithmetic of several policies on values and entities built in the tests, with no
 * repository involved. It covers callout minimums, overtime rounding bands and their daily OT1
 * cap, proportional weekly rebalancing, shift double-over splitting, and the date offset for
 * overtime around a night shift. The helpers Day and Record build the entities, deriving stop
 * times and minutes from the hours or minutes given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.Policies;
using garsaTra.Policies.CalloutPolicy.Behavior;
using garsaTra.Policies.OvertimeRebalancingPolicy.Behavior;
using garsaTra.Policies.OvertimeRoundingPolicy.Behavior;
using garsaTra.Policies.OvertimeRoundingPolicy.Models;
using garsaTra.Policies.ShiftDoubleOverPolicy;
using garsaTra.Policies.ShiftOvertimeAfterPolicy.Behavior;
using Xunit;
using RebalancingRule = garsaTra.Policies.OvertimeRebalancingPolicy.Models.OvertimeRebalancingRule;

namespace Policies.Tests
{
    /// <summary>
    /// The calculations of the newer rules, on EF entities built here.
    /// </summary>
    public class NewRuleTests
    {
        private static readonly DateTime Monday = new DateTime(2024, 3, 4);

        [Fact]
        public void Callout_AddsTheHoursMissingToTheMinimum()
        {
            // 1.5 h worked against a 4 h minimum adds 2.5 h. 5 h against 4 h gives -1, so the
            // result is a plain difference and is not clamped at zero.
            Assert.Equal(2.5m, CalloutCalculations.CalculateValuesForAdjustmentTimeRecord(1.5m, 4m));
            Assert.Equal(-1m, CalloutCalculations.CalculateValuesForAdjustmentTimeRecord(5m, 4m));
        }

        [Fact]
        public void OvertimeRounding_RoundsADaysOvertimeToItsBandWithinTheDailyOt1Limit()
        {
            var bands = new[]
            {
                new OvertimeRoundingRule { MinMins = "1", MaxMins = "30", RoundsTo = "30" },
                new OvertimeRoundingRule { MinMins = "31", MaxMins = "60", RoundsTo = "60" },
            };
            var day = new TimeRecordTimeValues { Regular = 8m, OT1 = 0.75m };

            // 0.75 h of OT1 is 45 minutes, which falls in the 31-60 band, so the 60-minute band is
            // chosen.
            OvertimeRoundingRule band = new GetOvertimeRoundingRule().GetMatchingRuleForTimeRecord(bands, day);
            Assert.Same(bands[1], band);
            Assert.True(OvertimeRoundingCalculations.IsAddingTime(60m, day));

            // 0.75 h rounds up to 1 h, but daily overtime allows only 10 - 8 = 2 h of OT1 here.
            var up = OvertimeRoundingCalculations.CalculateOvertimeValueForAdjustmentTimeRecord(day, new DailyOvertimeValues { RegularMax = 8, OvertimeMax = 10 }, true, 60m);
            // The adjustment adds 0.25 h, bringing OT1 from 0.75 to 1 h, and leaves OT2 at zero.
            Assert.Equal(new[] { 0.25m, 0m }, new[] { up.OT1, up.OT2 });

            // Taking time back from a day with OT2 takes the OT2 first.
            var withOt2 = new TimeRecordTimeValues { Regular = 8m, OT1 = 0.5m, OT2 = 0.2m };
            // 0.5 h of OT1 plus 0.2 h of OT2 is 42 minutes, rounded down to 30. The 0.2 h of OT2
            // is removed and OT1 gets 0. With null daily values, no cap applies.
            var down = OvertimeRoundingCalculations.CalculateOvertimeValueForAdjustmentTimeRecord(withOt2, null, false, 30m);
            Assert.Equal(new[] { -0.2m, 0m }, new[] { down.OT2, down.OT1 });
        }

        [Fact]
        public void OvertimeRounding_PutsTheRoundingPastTheDailyOt1LimitOnOt2()
        {
            // 1.75 h of OT1 rounds up to 2.5 h, but only 10 - 8 = 2 h of OT1 are allowed.
            var day = new TimeRecordTimeValues { Regular = 8m, OT1 = 1.75m };
            // The target of 150 minutes is 2.5 h. OT1 rises by 0.25 h to its 2 h cap, and the
            // remaining 0.5 h goes on OT2.
            var up = OvertimeRoundingCalculations.CalculateOvertimeValueForAdjustmentTimeRecord(day, new DailyOvertimeValues { RegularMax = 8, OvertimeMax = 10 }, true, 150m);
            Assert.Equal(new[] { 0.25m, 0.5m }, new[] { up.OT1, up.OT2 });
        }

        /// <summary>
        /// Builds one day's record starting at 07:00, with its minutes derived from Regular plus
        /// Ot1. For example, 4 + 6 hours gives 600 minutes ending at 17:00. Before-policy values
        /// copy the given hours, and every record is in week 10.
        /// </summary>
        private static TimeRecordToRebalance Day(int day, decimal regular, decimal ot1)
        {
            decimal hours = regular + ot1;
            return new TimeRecordToRebalance
            {
                TimeRecordGuid = Guid.NewGuid(),
                EmployeeGuid = TimeTable.Employee,
                WorkDate = Monday.AddDays(day),
                OrderDate = Monday.AddDays(day).AddHours(7),
                StartDate = Monday.AddDays(day).AddHours(7),
                StopDate = Monday.AddDays(day).AddHours(7).AddMinutes((double)(hours * 60)),
                TimeSpan = (int)(hours * 60),
                TimeSpanMultiplier = 1,
                Regular = regular,
                Ot1 = ot1,
                Ot2 = 0m,
                BeforePolicyRegular = regular,
                BeforePolicyOt1 = ot1,
                HoursWorked = hours,
                WeekNumber = 10,
            };
        }

        [Fact]
        public void ProportionalRebalancing_MovesWeeklyOvertimeOntoTheDaysOverTheThreshold()
        {
            // Weekly overtime fell on Friday, while Monday and Tuesday ran past the 8 h threshold.
            var week = new List<TimeRecordToRebalance> { Day(0, 11m, 0m), Day(1, 11m, 0m), Day(2, 8m, 0m), Day(3, 6m, 0m), Day(4, 4m, 6m) };

            // A threshold of 480 minutes is 8 h a day. The week holds 40 h regular and 6 h of OT1,
            // all on day 4, while days 0 and 1 each run 3 h past the threshold.
            var result = new ProportionalRebalancing().For(TimeTable.Employee,
                new RebalancingRule { OvertimeRebalancingThreshold = "480", OvertimeRebalancingTimeAllocationModel = "0" }, week);

            // The totals are unchanged: 6 h of OT1 and 40 h regular, only moved between days.
            Assert.Equal(6m, result.Sum(t => t.Ot1.Value));
            Assert.Equal(40m, result.Sum(t => t.Regular.Value));
            Assert.True(result[0].Ot1 > 0 && result[1].Ot1 > 0);
            Assert.True(result[4].Ot1 < 6m);
            // Day 3's 6 h stay under the threshold, so that day takes no OT1.
            Assert.Equal(0m, result[3].Ot1.Value);
        }

        /// <summary>
        /// WorkDate is the start's date; EmployeeGuid is left unset.
        /// </summary>
        private static TimeRecord Record(DateTime start, int minutes)
        {
            return new TimeRecord { TimeRecordGuid = Guid.NewGuid(), StartDate = start, StopDate = start.AddMinutes(minutes), TimeSpan = minutes, WorkDate = start.Date };
        }

        [Fact]
        public void ShiftDoubleOver_FindsTheSplitAfterOneShiftLengthOnceTheDayDoublesTheShift()
        {
            // 08:00 to 16:30 is 510 minutes less a 30-minute lunch, so the shift is 480 minutes of
            // work.
            var shift = new Shift { StartTime = Monday.AddHours(8), EndTime = Monday.AddHours(16).AddMinutes(30), LunchDuration = 30 };
            // 300 minutes from 08:00, then 700 from 13:30: 1000 minutes in all, more than two
            // 480-minute shifts (960).
            var day = new List<TimeRecord> { Record(Monday.AddHours(8), 300), Record(Monday.AddHours(13).AddMinutes(30), 700) };
            var doubleOver = new ShiftDoubleOver();

            Assert.True(doubleOver.RecordsDoubleOverShift(day, shift));
            // The first record alone is 300 minutes, short of a double shift, so the check is
            // false.
            Assert.False(doubleOver.RecordsDoubleOverShift(day.Take(1), shift));

            DateTime splitPoint;
            TimeRecord toSplit = doubleOver.FindRecordAndTimeToSplitOn(day, shift, out splitPoint);

            // 480 minutes of shift: 300 in the first record, the other 180 into the second.
            Assert.Same(day[1], toSplit);
            // The 180 minutes taken from the second record, counted from its 13:30 start, end at
            // 16:30.
            Assert.Equal(Monday.AddHours(16).AddMinutes(30), splitPoint);
        }

        [Fact]
        public void TimeSpanAdjuster_PutsAnOvertimeTimeBeforeTheShiftStartOnTheNextDay()
        {
            // A shift starting at 22:00, with no end time set.
            var night = new Shift { StartTime = Monday.AddHours(22) };
            var adjuster = new TimeSpanAdjuster();

            // 02:00 is before the 22:00 start, so it moves to the next day: one day and 2 hours
            // past the day's midnight. 23:00 is after the start and stays on its own day, at 23
            // hours.
            Assert.Equal(new TimeSpan(1, 2, 0, 0), adjuster.SetTimeSpanDateModifier(Monday.AddHours(2), night));
            Assert.Equal(new TimeSpan(23, 0, 0), adjuster.SetTimeSpanDateModifier(Monday.AddHours(23), night));
        }
    }
}
