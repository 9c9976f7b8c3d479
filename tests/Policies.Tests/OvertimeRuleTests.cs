/*
 * Exercises the overtime rules on in-memory time records. Each test builds rows with TimeTable,
 * runs one rule's Calculate over the table's DefaultView for one week, and asserts each kept row's
 * Regular, OT1 and OT2 split and its PolicyStatus bit. The daily and weekly rules take their
 * limits in hours as properties. The day-of-week and consecutive-day rules read values set by
 * Seams.WithValues, move hours out of a Regular column the test fills first, and are prepared by
 * GenerateInDayOfWeekString before Calculate.
 */
using System;
using System.Data;
using System.Linq;
using garsaTra.Policies;
using garsaTra.Policies.DailyOvertimePolicy;
using garsaTra.Policies.SpecialDayOfWeekPolicy;
using garsaTra.Policies.WeeklyOvertimePolicy;
using Xunit;
using static Policies.Tests.TimeTable;

namespace Policies.Tests
{
    /// <summary>
    /// The in-memory overtime rules of the policy pipeline, on time tables built here.
    /// </summary>
    public class OvertimeRuleTests
    {
        /// <summary>
        /// The date falls on a Monday, so AddDays(d) is weekday d of one week and AddDays(6) is the
        /// Sunday that closes each rule's date range.
        /// </summary>
        private static readonly DateTime Monday = new DateTime(2024, 3, 4);

        /// <summary>
        /// The rule updates the table's rows in place and is disposed right after, so tests read
        /// the results from the DataRow objects that Add returned.
        /// </summary>
        private static void Daily(DataTable table, decimal regularMax, decimal overtimeMax)
        {
            using (DailyOvertime daily = new DailyOvertime { RegularMax = regularMax, OvertimeMax = overtimeMax })
                daily.Calculate(table.DefaultView, "EmployeeGUID", "HoursWorked", "WorkDate", "", Monday, Monday.AddDays(6), null, "EmployeeGUID");
        }

        [Fact]
        public void DailyOvertime_SplitsALongDayIntoRegularOt1AndOt2()
        {
            DataTable table = New();
            DataRow morning = Add(table, Monday.AddHours(6), 6m);
            DataRow evening = Add(table, Monday.AddHours(13), 8m);

            // The day holds 14 h against limits of 8 h and 12 h. The morning's 6 h fit under 8, so
            // the evening gets 2 h up to 8, 4 h from 8 to 12 and 2 h past 12.
            Daily(table, 8m, 12m);

            Assert.Equal(new[] { 6m, 0m, 0m }, new[] { D(morning["Regular"]), D(morning["OT1"]), D(morning["OT2"]) });
            Assert.Equal(new[] { 2m, 4m, 2m }, new[] { D(evening["Regular"]), D(evening["OT1"]), D(evening["OT2"]) });
            // Masking with PolicyMask.Daily checks only the daily bit, whatever other bits the row
            // holds.
            Assert.Equal((long)PolicyMask.Daily, (long)evening["PolicyStatus"] & (long)PolicyMask.Daily);
        }

        [Fact]
        public void DailyOvertime_ADeductionTakesOvertimeBackBeforeRegularAndEachDayStartsAgain()
        {
            DataTable table = New();
            Add(table, Monday.AddHours(6), 10m);
            DataRow deduction = Add(table, Monday.AddHours(17), -3m);
            DataRow tuesday = Add(table, Monday.AddDays(1).AddHours(6), 9m);

            // Monday's 10 h split into 8 regular and 2 OT1, so the 3 h deduction takes both OT1
            // hours back first and then 1 regular hour. Tuesday's 9 h split from zero again into 8
            // and 1.
            Daily(table, 8m, 12m);

            Assert.Equal(new[] { -1m, -2m, 0m }, new[] { D(deduction["Regular"]), D(deduction["OT1"]), D(deduction["OT2"]) });
            Assert.Equal(new[] { 8m, 1m }, new[] { D(tuesday["Regular"]), D(tuesday["OT1"]) });
        }

        [Fact]
        public void WeeklyOvertime_MovesTheHoursPastTheWeeklyLimitToOvertime()
        {
            DataTable table = New();
            // ToArray forces the lazy Select, so the five rows are added now and kept for the
            // asserts.
            DataRow[] days = Enumerable.Range(0, 5).Select(d => Add(table, Monday.AddDays(d).AddHours(7), 9m)).ToArray();

            using (WeeklyOvertime weekly = new WeeklyOvertime { RegularMax = 40m, OvertimeMax = 0m })
                weekly.Calculate(table.DefaultView, "EmployeeGUID", "HoursWorked", "WorkDate", "", Monday, Monday.AddDays(6), null, "EmployeeGUID");

            // Five 9 h days make 45 h. The first four fill 36 h of the 40 h limit, and the fifth
            // gives 4 h regular and 5 h OT1, even with OvertimeMax at 0.
            Assert.All(days.Take(4), day => Assert.Equal(9m, D(day["Regular"])));
            Assert.Equal(new[] { 4m, 5m }, new[] { D(days[4]["Regular"]), D(days[4]["OT1"]) });
            Assert.Equal(45m, days.Sum(day => D(day["Regular"]) + D(day["OT1"]) + D(day["OT2"])));
        }

        [Fact]
        public void WeeklyOvertime_ADeductionPastBothLimitsTakesOvertimeBackOnlyOnce()
        {
            DataTable table = New();
            // ToArray forces the rows in. Five 13 h days make 65 h: 40 regular, 20 OT1 between 40
            // and 60, and 5 OT2 past 60.
            Enumerable.Range(0, 5).Select(d => Add(table, Monday.AddDays(d).AddHours(7), 13m)).ToArray();
            DataRow deduction = Add(table, Monday.AddDays(5).AddHours(7), -30m);

            using (WeeklyOvertime weekly = new WeeklyOvertime { RegularMax = 40m, OvertimeMax = 60m })
                weekly.Calculate(table.DefaultView, "EmployeeGUID", "HoursWorked", "WorkDate", "", Monday, Monday.AddDays(6), null, "EmployeeGUID");

            // 65 h less 30 h leaves 35 h, all within the regular limit.
            Assert.Equal(new[] { -5m, -20m, -5m }, new[] { D(deduction["OT2"]), D(deduction["OT1"]), D(deduction["Regular"]) });
            // Summed over every row, nothing is left in OT1 or OT2, so the deduction removed each
            // overtime hour once and took the rest from regular.
            Assert.Equal(new[] { 35m, 0m, 0m }, new[] { table.AsEnumerable().Sum(r => D(r["Regular"])), table.AsEnumerable().Sum(r => D(r["OT1"])), table.AsEnumerable().Sum(r => D(r["OT2"])) });
        }

        [Fact]
        public void SpecialDayOfWeek_PaysTheWholeDayAsOvertimeOnADayWithAZeroThreshold()
        {
            DataTable table = New();
            DataRow friday = Add(table, Monday.AddDays(4).AddHours(7), 8m);
            DataRow saturday = Add(table, Monday.AddDays(5).AddHours(7), 5m);
            // The rule moves hours out of Regular, so each row starts with all of its hours there.
            foreach (DataRow row in table.Rows)
                row["Regular"] = row["HoursWorked"];

            using (SpecialDayOfWeek rule = Seams.WithValues(new SpecialDayOfWeek(), "SaturdayOT", "t0", "SundayOT", "f0"))
            {
                rule.GenerateInDayOfWeekString();
                rule.Calculate(table.DefaultView, "EmployeeGUID", "HoursWorked", "WorkDate", "", Monday, Monday.AddDays(6), null, "EmployeeGUID");
            }

            Assert.Equal(new[] { 0m, 5m, 0m }, new[] { D(saturday["Regular"]), D(saturday["OT1"]), D(saturday["OT2"]) });
            // Friday has no stored value and keeps its 8 h regular, yet it still receives the
            // rule's PolicyStatus bit.
            Assert.Equal(8m, D(friday["Regular"]));
            Assert.Equal((long)PolicyMask.SpecialDayOfWeek, (long)friday["PolicyStatus"] & (long)PolicyMask.SpecialDayOfWeek);
        }

        [Fact]
        public void ConsecutiveDay_SplitsTheSixthDayInARowAtItsThresholdsAndLeavesTheOtherDays()
        {
            DataTable table = New();
            DataRow[] days = Enumerable.Range(0, 5).Select(d => Add(table, Monday.AddDays(d).AddHours(7), 12m)).ToArray();
            DataRow morning = Add(table, Monday.AddDays(5).AddHours(6), 6m);
            DataRow afternoon = Add(table, Monday.AddDays(5).AddHours(13), 6m);
            foreach (DataRow row in table.Rows)
                row["Regular"] = row["HoursWorked"];
            // The calculator's non-public CalculateWeekNumbersAndConsecutiveDays runs first, with
            // Monday as the week start, so the table already holds what that step adds when the
            // rule reads it.
            Seams.Call(CalculatorTests.Calculator(table, DayOfWeek.Monday), "CalculateWeekNumbersAndConsecutiveDays", table, DayOfWeek.Monday, "EmployeeGUID", "WorkDate");
            // The view given to Calculate is ordered by WorkDate, then TimeRecordTypeID, so
            // Saturday's morning row comes before its afternoon row.
            table.DefaultView.Sort = "WorkDate, TimeRecordTypeID";

            // ConsecutiveDay is internal to the engine; PolicyCalculator builds it the same way.
            Type type = typeof(PolicyCalculator).Assembly.GetType("garsaTra.Policies.ConsecutiveDayPolicy.ConsecutiveDay");
            using (IDisposable rule = Seams.WithValues((IDisposable)Activator.CreateInstance(type), "SixthDayOT", "t480", "SixthDayOT2", "t600", "FirstDayOT", "f0"))
            {
                Seams.Call(rule, "GenerateInDayOfWeekString");
                ((IPolicyRule)rule).Calculate(table.DefaultView, "EmployeeGUID", "HoursWorked", "WorkDate", "", new DateTime(0), new DateTime(0), null, string.Empty);
            }

            // Saturday is the sixth day in a row and holds 12 h. The morning's 6 h stay regular,
            // and the afternoon gives 2 h up to 8, 2 h from 8 to 10 and 2 h past 10.
            Assert.Equal(new[] { 6m, 0m, 0m }, new[] { D(morning["Regular"]), D(morning["OT1"]), D(morning["OT2"]) });
            Assert.Equal(new[] { 2m, 2m, 2m }, new[] { D(afternoon["Regular"]), D(afternoon["OT1"]), D(afternoon["OT2"]) });
            // The five earlier days keep their hours unchanged, though the first of them still
            // carries the ConsecutiveDay bit.
            Assert.All(days, day => Assert.Equal(new[] { 12m, 0m, 0m }, new[] { D(day["Regular"]), D(day["OT1"]), D(day["OT2"]) }));
            Assert.Equal((long)PolicyMask.ConsecutiveDay, (long)days[0]["PolicyStatus"] & (long)PolicyMask.ConsecutiveDay);
        }
    }
}
