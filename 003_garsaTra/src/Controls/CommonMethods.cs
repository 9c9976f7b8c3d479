using System;
using System.Text.RegularExpressions;

namespace garsaTra.Controls
{
    public class CommonMethods
    {
        public static int StringToInt(string Value, int Default)
        {
            int nRetValue = Default;

            try
            {
                // The pattern only rejects lowercase letters. Uppercase letters, overflow and null
                // input make the code below throw, and the empty catch then returns Default.
                Match oMatch = Regex.Match(Value, @"[a-z]");
                if (!oMatch.Success)
                {
                    // Convert parses with the current culture's number format. An empty string
                    // throws here and falls back to Default.
                    nRetValue = Convert.ToInt32(Value);
                }
            }
            catch
            {
            }
            return nRetValue;
        }

        public static double StringToDouble(string Value, int Default)
        {
            double nRetValue = Default;

            try
            {
                Match oMatch = Regex.Match(Value, @"[a-z]");
                if (!oMatch.Success)
                {
                    nRetValue = Convert.ToDouble(Value);
                }
            }
            catch
            {
            }
            return nRetValue;
        }

        /// <summary>
        /// Takes in minutes as an Int32 a formats them into a string. Then returns the value.  
        /// </summary>
        /// <example>
        /// > FormatMinutes(230) = "3h 50m"
        /// > FormatMinutes(30)  = "0h 30m"
        /// </example>
        /// <param name="minutes">The number of minutes to be formatted</param>
        /// <returns>A string that contains the formatted version of the minute value that was passed in that appears in the format: '0h 00m'</returns>
        public static string FormatMinutes(int minutes)
        {
            Int32 howManyMinutesInTotalHours;

            //  Create a value that contains the number of hours and minutes
            //  then use the hour and minute values to create the formatted
            //  output value and return it.
            TimeSpan timeSpanForMinutes = new TimeSpan(0, 0, minutes, 0, 0);
            // The cast truncates toward zero, so 230 minutes gives 3.83 and then 3 hours. Hours
            // are never wrapped at 24, so 1500 gives "25h 00m".
            howManyMinutesInTotalHours = (Int32)timeSpanForMinutes.TotalHours;

            // Negative input carries the sign into both parts: -90 formats as "-1h -30m".
            return string.Format("{0}h {1:00}m", howManyMinutesInTotalHours, timeSpanForMinutes.Minutes);

        }



    }
}
