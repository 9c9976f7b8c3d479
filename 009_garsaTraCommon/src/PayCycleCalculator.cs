using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace garsaTra.Common
{
    /// <summary>
    /// (int)pcType is used as periods per year, so 26 gives floor(365/26) = 14 days per period.
    /// Periods are aligned to lastCycleEndDate and cover start to end widened by 31 days on each
    /// side. Each yields end = next and start = next minus 13 days, for example Jan 1 to Jan 14.
    /// Results are computed lazily during enumeration, using the culture current at that time.
    /// </summary>
    public static class PayCycleCalculator
    {
        // Convert cycle start dates into date ranges
        public static IEnumerable<PayCycleInfo> GeneratePayPeriodsInDateRange(DateTime start, DateTime end, DateTime lastCycleEndDate, PayCycleType pcType)
        {
            // Decrement the start by 31 days to ensure full year coverage
            start = start.AddDays(-31);
            // Increment the end by 31 days to ensure full year coverage
            end = end.AddDays(31);

            // How many days per cycle are in the forecasting?
            int DaysInPeriod = Convert.ToInt32(Math.Floor(365 / (decimal)(int)pcType));
            // Calculate the nth period from the last cycle end date
            TimeSpan diff = start - lastCycleEndDate;
            // See how many periods that is
            double periodsTilStart = Math.Floor(diff.TotalDays / DaysInPeriod);
            // Get the "next" period
            DateTime next = lastCycleEndDate.AddDays(periodsTilStart * DaysInPeriod);
            var year = next.Year;

            // See if the new date is before the start time.  If so...
            if (next < start)
                // Increment the next cycle by the number of days in the cycle forecasting
                next = next.AddDays(DaysInPeriod);

            // While the next is less than or equal to the end date, keep looping
            while (next <= end)
            {
                // Get the end date of this period
                var endDate = next;
                // Get the start date of the next period (forecasting for the beginning of the year) by decrementing by the number of days in the period
                var startDate = next.AddDays((DaysInPeriod * -1) + 1);

                // The cycle year follows the period start unless the period crosses into January
                // with fewer than 4 December days. Example: a start of Dec 29 gives 3 days, so the
                // year becomes the next year and the week is 1.
                year = startDate.Year;
                // The cycle number is ceil(week / (DaysInPeriod / 7)), with integer division in
                // the divisor. 14 days gives ceil(week/2), so week 3 is cycle 2. Periods under 7
                // days make the divisor 0, and Convert.ToInt32 then throws OverflowException.
                int week;
                // Often can't find the appropriate date for the 7th day of 12th month, so try to do a manual check
                if ((startDate.Month == 12) && (endDate.Month == 1))
                {
                    // Calculate the difference in days, and if it's 4 or greater, it's the 1st week of the next year. Use the start year.
                    if (new DateTime(year, 12, 31).Subtract(startDate).TotalDays + 1 >= 4)
                    {
                        year = startDate.Year;
                        week = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(startDate, CalendarWeekRule.FirstFourDayWeek, CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
                    }
                    else
                    {
                        year = endDate.Year;
                        week = 1;
                    }
                }
                else
                {
                    // Convert that into a week of year with first day of the week requirement
                    week = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(startDate, CalendarWeekRule.FirstFourDayWeek, CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
                }
                // And then generate a cycle number
                int cycleNumber = Convert.ToInt32(Math.Ceiling((double)week / (DaysInPeriod / 7)));

                // And generate an object with all this information
                var cycle = new PayCycleInfo(startDate, endDate, cycleNumber, year);

                // Send it to the enumerable list
                yield return cycle;

                // Skip to the next date period
                next = next.AddDays(DaysInPeriod);
            }
        }
    }

    public class PayCycleInfo
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int CycleNumber { get; set; }
        public int CycleYear { get; set; }

        public PayCycleInfo(DateTime startDate, DateTime endDate, int cycleNumber, int cycleYear)
        {
            StartDate = startDate;
            EndDate = endDate;
            CycleNumber = cycleNumber;
            CycleYear = cycleYear;
        }
    }
}
