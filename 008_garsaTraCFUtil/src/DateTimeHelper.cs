using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace garsaTra.CF.Util
{
    public static class DateTimeHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public short wYear;
            public short wMonth;
            public short wDayOfWeek;
            public short wDay;
            public short wHour;
            public short wMinute;
            public short wSecond;
            public short wMilliseconds;
        }

        [DllImport("coredll.dll")]
        private static extern bool SetLocalTime(ref SYSTEMTIME time);

        /// <summary>
        /// "today at 3:05 PM", else "March 05 at 3:05 PM" (as SyncCenter's Misc.NiceDateTime).
        /// </summary>
        public static string NiceDateTime(DateTime dt)
        {
            if (dt.Date == DateTime.Today)
            {
                return "today at " + dt.ToString("t");
            }
            return dt.ToString("m") + " at " + dt.ToString("t");
        }

        public static bool Is12HourFormat()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.IndexOf('h') >= 0;
        }

        /// <summary>
        /// The device clock, in local time. Setting it needs the Windows CE kernel; elsewhere the
        /// clock is left as it is and that is logged.
        /// </summary>
        public static DateTime SystemTime
        {
            get
            {
                return DateTime.Now;
            }
            set
            {
                SYSTEMTIME st = new SYSTEMTIME();
                st.wYear = (short)value.Year;
                st.wMonth = (short)value.Month;
                st.wDayOfWeek = (short)value.DayOfWeek;
                st.wDay = (short)value.Day;
                st.wHour = (short)value.Hour;
                st.wMinute = (short)value.Minute;
                st.wSecond = (short)value.Second;
                st.wMilliseconds = (short)value.Millisecond;
                try
                {
                    SetLocalTime(ref st);
                }
                catch (DllNotFoundException)
                {
                    LogFile.Instance.AddInfo(String.Format("Clock not set to {0}: no Windows CE kernel", value));
                }
            }
        }
    }
}
