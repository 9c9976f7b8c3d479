/*
 * Calls PolicyCalculator's in-memory steps on small DataTables built with the TimeTable helpers,
 * reaching the steps by name through Seams. Calculator wires a calculator to the table with
 * matching column names and a date range from DateTime.MinValue to DateTime.MaxValue, so no row is
 * filtered out by date.
 */
using System;
using System.Data;
using System.Linq;
using garsaTra.Policies;
using Xunit;
using static Policies.Tests.TimeTable;

namespace Policies.Tests
{
    /// <summary>
    /// PolicyCalculator's in-memory steps: day hours made to agree with the minutes, week numbers
    /// and the consecutive-day count that the overtime rules group by.
    /// </summary>
    public class CalculatorTests
    {
        internal static PolicyCalculator Calculator(DataTable table, DayOfWeek startDay)
        {
            // The employee, hours and work date column names must match the columns TimeTable.New
            // creates.
            return new PolicyCalculator(null, table, false, startDay, "EmployeeGUID", "HoursWorked", "WorkDate", "", "",
                DateTime.MinValue, DateTime.MaxValue, new DataView(table), "EmployeeGUID");
        }

        [Fact]
        public void CalculateHoursWorked_PutsTheRoundingDriftOfADayOnItsLastRecord()
        {
            DataTable table = New();
            DateTime day = new DateTime(2024, 3, 4, 8, 0, 0);
            // Three records of 0.33 h, 20 minutes apart, make one hour of minutes. Their sum of
            // 0.99 is 0.01 short, and that drift must land on the last record only.
            DataRow[] rows = Enumerable.Range(0, 3).Select(i => Add(table, day.AddMinutes(20 * i), 0.33m)).ToArray();
            // A record on the next day stays at 0.33, so the drift is corrected per day, not
            // across days.
            DataRow other = Add(table, day.AddDays(1), 0.33m);

            Seams.Call(Calculator(table, DayOfWeek.Monday), "CalculateHoursWorked", table);

            Assert.Equal(new[] { 0.33m, 0.33m, 0.34m }, rows.Select(r => D(r["HoursWorked"])));
            Assert.Equal(0.33m, D(other["HoursWorked"]));
        }

        [Fact]
        public void WeekNumbersAndConsecutiveDays_CountAStreakAndRestartItOnAGapAndANewWeek()
        {
            DataTable table = New();
            DateTime monday = new DateTime(2024, 3, 4);
            // Days 0, 1 and 2 form a streak. Day 3 is skipped, so days 4 and 5 restart at 1. Day 7
            // follows a missing day 6 and opens a new week, so it restarts again.
            DataRow[] days = new[] { 0, 1, 2, 4, 5, 7 }.Select(d => Add(table, monday.AddDays(d).AddHours(7), 8m)).ToArray();

            Seams.Call(Calculator(table, DayOfWeek.Monday), "CalculateWeekNumbersAndConsecutiveDays", table, DayOfWeek.Monday, "EmployeeGUID", "WorkDate");

            Assert.Equal(new[] { 1, 2, 3, 1, 2, 1 }, days.Select(d => (int)d["ConsecutiveDayCount"]));
            Assert.Equal(days[0]["WeekNumber"], days[4]["WeekNumber"]);
            Assert.NotEqual(days[0]["WeekNumber"], days[5]["WeekNumber"]);
            // DistinctValue joins the week number and the employee with " - ", giving one key per
            // employee and week.
            Assert.Equal(days[5]["WeekNumber"] + " - " + Employee, days[5]["DistinctValue"]);
        }

        [Fact]
        public void CalculateWeekNumber_KeepsTheWeeksInOrderAcrossTheYearEnd()
        {
            DateTime firstDay = new DateTime(2024, 12, 16);
            DateTime lastDay = new DateTime(2025, 1, 12);
            // The first week is numbered with 0 as the previous value; later weeks are numbered
            // from the result.
            int weekOne = PolicyCalculator.CalculateWeekNumber(firstDay, DayOfWeek.Monday, 0, lastDay);

            int[] weeks = Enumerable.Range(0, 4).Select(w => PolicyCalculator.CalculateWeekNumber(firstDay.AddDays(7 * w), DayOfWeek.Monday, weekOne, lastDay)).ToArray();

            // The four weeks run from mid-December into the new year, yet must be numbered weekOne
            // to weekOne + 3 with no reset at the year change.
            Assert.Equal(Enumerable.Range(weekOne, 4), weeks);
        }
    }
}
