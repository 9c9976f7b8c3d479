using System;
using System.Globalization;
using System.Windows.Forms;
using System.Threading;

namespace garsaTra.Common
{
    /// <summary>
    /// Class to encapsulate calcuations for Date / Times
    /// </summary>
    public class DateTimeMethods
    {
        /// <summary>
        /// Empty means a zero value is shown by its normal formatted text; any non-empty value
        /// replaces every zero result in the FormatTime overloads.
        /// </summary>
        private static string _formatedTimeShowZeroAs = string.Empty;

        /// <summary>
        /// Get's or Sets value to display if formated hours is 0.00.
        /// </summary>
        public static string FormatedTimeShowZeroAs
        {
            get { return _formatedTimeShowZeroAs; }
            set { _formatedTimeShowZeroAs = value; }
        }

        /// <summary>
        /// Get the short date pattern for the current culture.
        /// @#########################################################################
        /// @ As of April 26, 2007, this is ONLY designed to return the Month / Day
        /// @#########################################################################
        /// </summary>
        /// <returns>The windows date pattern for the current locale.</returns>
        public static string GetMonthDayPattern()
        {
            // Builds a fresh CultureInfo from the LCID of Application.CurrentCulture, then turns a
            // pattern like "MMMM dd" into "MM/dd".
            string dateFormat = new CultureInfo(Application.CurrentCulture.LCID).DateTimeFormat.MonthDayPattern;
            dateFormat = dateFormat.Replace("MMMM", "MM").Replace(" ", "/");
            return dateFormat; 
        }

        /// <summary>
        /// Itterate the days of the week backwards from a startDay.
        /// e.g. For Monday, we52k should pass DayOfWeek=1 and StartDay=DayOfWeek.Monday.
        /// The function will return a value for Sunday.
        /// </summary>
        /// <param name="DayOfWeek"></param>
        /// <param name="StartDay"></param>
        /// <returns></returns>
        public static DayOfWeek DayFromStartDay(int DayOfWeek, DayOfWeek StartDay)
        {
            // Maps a 1-based position in a week that starts on StartDay to a DayOfWeek. For
            // StartDay Monday (1) and position 7, value is 1 + 7 - 1 = 7, which wraps to 0,
            // Sunday.
            int sd = (int)StartDay;
            int value = sd + DayOfWeek - 1;
            
            // Only one week of overflow is folded back, so positions up to 7 give a value in 0..6;
            // larger positions give a value Enum.Parse turns into an undefined DayOfWeek.
            if (value > 7)
            {
                value -= 7;
            }
            else if (value == 7)
            {
                value = 0;
            }
            
            return (DayOfWeek)Enum.Parse(typeof(DayOfWeek), value.ToString());
        }

        /// <summary>
        /// This is a wrapper for the function below, which you should use instead of the one here, if possible.
        /// </summary>
        /// <param name="Format">Sets the format of a time value.  HoursMinutes = (0) as 01h:23m.  Decimal = (2) as 01.45.</param>
        /// <param name="hours"> The value to format.  Example: a value of 80.5 when TimeFormat is set to HoursMinutes will produce 4h:30m.</param>
        /// <returns>The formatted hours value.</returns>
        public static string FormatTime(TimeDisplayFormat Format, decimal hours)
        {
            string value = string.Empty;
            if (Format == TimeDisplayFormat.Decimal)
            {
                // Decimal hours are shown with two places. 80.5 gives "80.50".
                value = string.Format("{0:F2}", hours);
            }
            else
            {
                // Other formats go through the minutes overload, which rounds hours * 60 to whole
                // minutes. 80.5 hours is 4830 minutes, shown as "80h 30m".
                value = FormatTime(string.Empty, Format, hours);
            }

            // The zero replacement is applied after formatting, so it overrides every display
            // format.
            if (hours == 0 && _formatedTimeShowZeroAs.Length > 0)
            {
                value = _formatedTimeShowZeroAs;
            }
            return value;
        } // FormatTime

        /// <summary>
        /// valueHours picks the unit of time: true treats it as decimal hours, false as whole
        /// minutes. Convert throws if time cannot be converted.
        /// </summary>
        public static string FormatTime(bool valueHours, TimeDisplayFormat displayFormat, object time)
        {
            string value = string.Empty;
            if (valueHours)
            {
                value = FormatTime(displayFormat, Convert.ToDecimal(time));
            }
            else
            {
                value = FormatTime(string.Empty, displayFormat, Convert.ToInt32(time));
            }

            return value;
        }


        /// <summary>
        /// This is a wrapper for the function below, which you should use instead of the one here, if possible.
        /// </summary>
        /// <param name="minutes">The number of Minutes to format</param>
        /// <returns>Formatted value in HhMm</returns>
        public static string FormatTime(int minutes)
        {
            // Hours may exceed 24, so TotalHours is used instead of Hours. 1500 minutes gives "25h
            // 00m".
            TimeSpan ts = new TimeSpan(0, 0, minutes, 0, 0);
            string value = string.Format("{0}h {1:00}m",
                (int)ts.TotalHours, ts.Minutes);

            if (minutes == 0 && _formatedTimeShowZeroAs.Length > 0)
            {
                value = _formatedTimeShowZeroAs;
            }
            return value;
        } // FormatTime

        /// <summary>
        /// This is a wrapper for the function below, which you should use instead of the one here, if possible.
        /// </summary>
        /// <param name="Format">Sets the format of a time value.  HoursMinutes = (0) as 01h:23m.  Decimal = (2) as 01.45.</param>
        /// <param name="minutes">The seconds value to format.  Example: a value of 80.5 when TimeFormat is set to HoursMinutes will produce 4h:30m.</param>
        /// <returns> The formatted string.</returns>
        public static string FormatTime(TimeDisplayFormat Format, int minutes)
        {
            return FormatTime("", Format, minutes);
        } // FormatTime


        /// <summary>
        /// Helper function to call the class method above so we can pass a string parameter.
        /// </summary>
        /// <param name="Format">Sets the format of a time value.  HoursMinutes = (0) as 01h:23m.  Decimal = (2) as 01.45.</param>
        /// <param name="minutes">The value to format.  Example: a value of 80.5 when TimeFormat is set to HoursMinutes will produce 4h:30m.</param>
        /// <returns>The formatted hours value.</returns>
        public static string FormatTime(TimeDisplayFormat Format, string minutes)
        {
            // Convert.ToInt32 throws FormatException on text that is not a whole number, such as
            // "80.5".
            return FormatTime("", Format, Convert.ToInt32(minutes));
        } // FormatTime


        /// <summary>
        /// This is a wrapper for the function below, which you should use instead,
        /// if possible.
        /// </summary>
        /// <param name="format">Sets the format of a time value.  HoursMinutes = (0) as 01h:23m.  Decimal = (2) as 01.45.</param>
        /// <param name="hours">Sets is the value is displayed in hours or seconds.</param>
        /// <returns></returns>
        public static string FormatTime(TimeDisplayFormat format, object data, TimeDisplayDataIs dataIs)
        {
            if (data == null)
            {
                // A null value is formatted as zero, so the zero replacement text may be shown.
                data = "0";
            } // if...

            return FormatTime(format, data.ToString(), dataIs);
        } // FormatTime


        /// <summary>
        /// This is a wrapper for the function below, which you should use instead
        /// if possible.
        /// </summary>
        /// <param name="format">Sets the format of a time value.  HoursMinutes = (0) as 01h:23m.  Decimal = (2) as 01.45.</param>
        /// <param name="hours">The value to format.  Example: a value of 80.5 when TimeFormat is set to HoursMinutes will produce 4h:30m.</param>
        /// <param name="dataIs">Sets is the value is displayed in hours or seconds.</param>
        /// <returns></returns>
        public static string FormatTime(TimeDisplayFormat format, string data, TimeDisplayDataIs dataIs)
        {
            // "<nAn>" is what callers get when hours text does not parse or dataIs is neither
            // Minutes nor Hours.
            string display = "<nAn>";
            if (data == null || data.Trim().Length == 0)
            {
                data = "0";
            }

            decimal hours;
            switch (dataIs)
            {
                case TimeDisplayDataIs.Minutes:
                    // Minutes text goes through Convert.ToInt32, so unparseable minutes throw
                    // instead of returning "<nAn>".
                    display = FormatTime(format, data);
                    break;

                case TimeDisplayDataIs.Hours:
                    hours = 0;
                    // TryParse uses the current culture, so a decimal separator that differs from
                    // the culture's makes parsing fail and "<nAn>" is returned.
                    if (Decimal.TryParse(data, out hours))
                    {
                        display = FormatTime(format, hours);
                    }
                    break;
            } // switch...

            return display;
        } // FormatTime


        /// <summary>
        /// Format a time value depening on how it should be displayed.
        /// </summary>
        /// <param name="Format">Sets the format of a time value.  HoursMinutes = (0) as 01h:23m.  Decimal = (2) as 01.45.</param>
        /// <param name="Value">The value to format.  Example: a value of 80.5 when TimeFormat is set to HoursMinutes will produce 4h:30m.</param>
        /// <returns></returns>
        public static string FormatTime(string prefix, TimeDisplayFormat Format, int minutes)
        {
            // The sign is taken off first and added back after formatting, so -90 gives "-1h 30m"
            // and not "-1h -30m".
            bool isNegativeValue = (minutes < 0);
            minutes = Math.Abs(minutes);

            TimeSpan ts = new TimeSpan(0, 0, minutes, 0, 0);
            string value = string.Empty;
            string stringFormat = "{0}h {1:00}m";

            if (Format == TimeDisplayFormat.Decimal)
            {
                // Decimal is computed from whole minutes. 90 minutes gives "1.50".
                value = string.Format("{0:F2}", ts.TotalHours);
            }
            else
            {
                if (Format == TimeDisplayFormat.DotNetDecimal)
                {
                    // DotNetDecimal shows hours and minutes with a colon, e.g. 90 minutes as
                    // "01:30".
                    stringFormat = "{0:00}:{1:00}";
                }

                value = string.Format(stringFormat, (int)ts.TotalHours, ts.Minutes);
            } // if...else...

            if (isNegativeValue)
            {
                value = "-" + value;
            } // if...

            // minutes is already the absolute value here, so only a true zero is replaced.
            if (minutes == 0 && _formatedTimeShowZeroAs.Length > 0)
            {
                value = _formatedTimeShowZeroAs;
            }
            return prefix + value;
        } // FormatTime


        /// <summary>
        /// Format a time value depening on how it should be displayed.
        /// </summary>
        /// <param name="Format">Sets the format of a time value.  HoursMinutes = (0) as 01h:23m.  Decimal = (2) as 01.45.</param>
        /// <param name="seconds">The value to format.  Example: a value of 80.5 when TimeFormat is set to HoursMinutes will produce 4h:30m.</param>
        /// <returns></returns>
        public static string FormatTime(string prefix, TimeDisplayFormat Format, decimal hours)
        {
            // Hours are rounded to whole minutes using banker's rounding. 0.0125 h is 0.75 min,
            // which rounds to 1.
            return FormatTime(prefix, Format, Convert.ToInt32(hours * 60));
        } // FormatTime

        /// <summary>
        /// This method tries to setup the end date as the correct day of the week.
        /// </summary>
        /// <param name="start">The start day of the week, e.g. Monday.</param>
        /// <param name="date">The date that we52k should match, e.g. 2000-01-01.</param>
        /// <param name="increment">+1 if we52k just rolling the date forward, -1 if we52k rolling it backward.</param>
        /// <returns>The corrected date if correction is necessary.</returns>
        public static DateTime SetDateToDayOfWeek(DayOfWeek start, DateTime date, int increment, bool endDate)
        {
            // AddDays throws ArgumentOutOfRangeException past DateTime.MinValue or MaxValue; that
            // is logged and the last reachable date is kept.
            try
            {
                //if we52k dealing with an end date and our date is the start date, rool it forward
                if (endDate == true && date.DayOfWeek == start)
                {
                    // An end date already on the start day is moved a day forward, so the loop
                    // runs to the next start day and never returns the date itself.
                    date = date.AddDays(1);
                }

                // Walks at most six days in the direction of increment. An increment of 0 on a
                // non-matching day never ends.
                while (date.DayOfWeek != start)
                {
                    date = date.AddDays(increment);
                } // while...
            }
            catch (ArgumentOutOfRangeException)
            {
                Logging.Log.Error("SetDateToDayOfWeek Start: {0}, Date: {1}, Increment: {2}", false, start, date, increment);
            }
            // -----------------------------------------------------
            //All calculations provide 1900-01-01 or 2079-06-06.
            // BETTER TO BE NEARLY ON DATE THAN ARGUMENT EXCEPTIONS
            // -----------------------------------------------------
            if (date < new DateTime(1900, 01, 01))
            {
                // Results are clamped to 1900-01-01 .. 2079-06-06 whichever way the date was
                // reached.
                date = new DateTime(1900, 01, 01);
            }
            else if (date > new DateTime(2079, 06, 06))
            {
                date = new DateTime(2079, 06, 06);
            }
            return date;
        } // SetDateToDayOfWeek


        /// <summary>
        /// This method tries to synchronize the biweekly ending date to the correct week.
        /// </summary>
        /// <param name="biWeekly">The date for the biweekly, e.g. 2000-01-01. </param>
        /// <param name="startDate">The start date of the biweekly e.g. 2/有/2006.</param>
        /// <param name="endDate">The end date of the biweekly, e.g. 2008-01-14.</param>
        public static DateTime AlignTo2Weeks(DayOfWeek startDayOfWeek, DateTime biWeekly, ref DateTime startDate, ref DateTime endDate)
        {
            // Nothing is changed unless a bi-weekly anchor is set (non-zero Ticks) and startDate
            // already falls on the week's start day.
            if (biWeekly.Ticks != 0 && startDate.DayOfWeek == startDayOfWeek)
            {
                startDate = startDate.Date;
                endDate = endDate.Date;
                biWeekly = biWeekly.Date;
                
                if (biWeekly.DayOfWeek != startDayOfWeek)
                {
                    // The anchor is moved back to the most recent start day so the 14-day checks
                    // below are measured between matching weekdays.
                    biWeekly = DateTimeMethods.SetDateToDayOfWeek(startDayOfWeek, biWeekly, -1, false).Date;
                }
                // Steps back whole weeks until startDate is a multiple of 14 days from the anchor.
                // Since both fall on the same weekday, this takes at most one step.
                while (Math.Abs(DaysApart(biWeekly, startDate)) % 14 != 0)
                {
                    startDate = startDate.AddDays(-7);
                }

                // A period ends the day before a period starts, so endDate is aligned to anchor -
                // 1 and can only be pushed later, by one week at most.
                DateTime startDateMinusOne = biWeekly.AddDays(-1);
                while (Math.Abs(DaysApart(startDateMinusOne, endDate)) % 14 != 0)
                {
                    endDate = endDate.AddDays(7);
                }
            }
            return biWeekly;
        } // AlignTo2Weeks


        /// <summary>
        /// Helper method to wrap TimeSpan difference.
        /// VB6 has DateDiff(), which takes dates and returns the days, months, etc., apart.
        /// .Net does not have this function.  Instead you call
        /// parameter1.Subtract(parameter2), which gives you a TimeSpan with the
        /// difference in Dates and Times.
        /// So now, we just call one method and pass our two dates, and receive the
        /// number of whole days from end to start (negative if start is earlier).
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static int DaysApart(DateTime start, DateTime end)
        {
            // Only whole days count; 1 day 23 hours gives 1. The sign follows start - end, so it
            // is positive when start is later.
            int value = (start - end).Days;

            return value;
        } // DaysApart
        
        /// <summary>
        /// ShortTimePattern fails when the format is 24 Hour format.  Originally invented to detect short date patern.
        /// </summary>
        /// <returns>Long time pattern from available options</returns>
        public static string GetShortTimePattern
        {
            get
            {
                DateTimeFormatInfo thisCulture = Thread.CurrentThread.CurrentCulture.DateTimeFormat;
                string format = thisCulture.ShortTimePattern;
                // For 24-hour cultures, the hour-to-minute span of the long pattern is used in
                // place of ShortTimePattern. "HH:mm:ss" gives "HH:mm".
                if (thisCulture.LongTimePattern.Contains("H"))
                {
                    string longPattern = thisCulture.LongTimePattern;//HH:mm:ss
                    // The search uses upper case so that 'm' for minutes is found. Offsets match
                    // the original because ToUpper keeps the length of these ASCII patterns.
                    string upper = longPattern.ToUpper();
                    int indexOf = upper.IndexOf('H');
                    int LastIndexOf = upper.LastIndexOf('M');

                    // If there is no M after the first H, ShortTimePattern is kept.
                    if (indexOf != -1 && LastIndexOf != -1 && indexOf <= LastIndexOf)
                    {
                        format = longPattern.Substring(indexOf, LastIndexOf - indexOf + 1);
                    }
                }

                return format;
            }
        }

        /// <summary>
        /// Returns the short date time format pattern combined with GetShortTimePattern.
        /// </summary>
        public static String GetShortDateTimePattern
        {
            get 
            {
                DateTimeFormatInfo thisCulture = Thread.CurrentThread.CurrentCulture.DateTimeFormat;
                // Short date and short time are joined by one space, e.g. "M/d/yyyy HH:mm".
                return thisCulture.ShortDatePattern + " " + GetShortTimePattern;
            }
        }
    } // DateTimeMethods

    /// <summary>
    /// SetDateToDayOfWeek called on the week's start day, as the policy error checker calls it.
    /// </summary>
    public static class DayOfWeekExtensions
    {
        public static DateTime SetDateToDayOfWeek(this DayOfWeek start, DateTime date, int increment, bool endDate)
        {
            return DateTimeMethods.SetDateToDayOfWeek(start, date, increment, endDate);
        }
    }
} // garsaTra.Common
