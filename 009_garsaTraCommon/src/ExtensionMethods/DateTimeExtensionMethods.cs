using System;
using System.Linq;
using System.Globalization;

namespace garsaTra.Common.ExtensionMethods
{
    public static class DateTimeExtensionMethods
    {
        /// <summary>
        /// Get day of week from a specified weekday start.
        /// </summary>
        /// <param name="StartDay">Starting day of week (1-7).</param>
        /// <returns>Int32 day of week</returns>
        public static int DayOfWeekFromStartDay(this DateTime Date, DayOfWeek StartDay)
        {
            int result = 0;

            int day = (int)Date.DayOfWeek;
            int startDay = (int)StartDay;

            if (startDay <= day)
            {
                result = (day - startDay);
            }
            else
            {
                result = ((7 - startDay) + day);
            }

            return result + 1;
        }

        /// <summary>
        /// Week number.
        /// Get the week of the year of a date
        /// </summary>
        public static int GetWeekNumber(this DateTime Day, DayOfWeek StartDayOfWeek)
        {
            // Only the week rule comes from en-US (FirstDay); the first day of the week is the
            // caller's StartDayOfWeek.
            CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("en-US");
            Calendar cal = cultureInfo.Calendar;

            int weekno = cal.GetWeekOfYear(Day, cultureInfo.DateTimeFormat.CalendarWeekRule, StartDayOfWeek);

            return weekno;
        }

        /// <summary>
        /// How many months apart are the two dates. Ignore the days... If the dates are in the same month count as one month apart.
        /// </summary>
        /// <param name="start">Start date</param>
        /// <param name="end">End date</param>
        /// <returns>Int32</returns>
        public static int MonthsApart(this DateTime start, DateTime end)
        {
            int result = 1;

            start = new DateTime(start.Year, start.Month, 1, 0, 0, 0);
            end = new DateTime(end.Year, end.Month, 1, 0, 0, 0);

            if (end < start)
            {
                DateTime temp = start;
                start = end;
                end = temp;
            }

            while (start != end)
            {
                result += 1;
                start = start.AddMonths(1);
            }


            return result;
        }
    }
}
