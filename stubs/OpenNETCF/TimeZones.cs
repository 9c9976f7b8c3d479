// Stands in for OpenNETCF.dll's time zone API (OpenNETCF.WindowsCE): the zones are those this machine knows
// (TimeZoneInfo). Setting the zone changes it for this program only, since the machine's zone needs root.
using System;
using System.Collections.Generic;

namespace OpenNETCF.WindowsCE
{
    public class TimeZoneInformation
    {
        public TimeZoneInformation()
            : this(TimeZoneInfo.Local)
        {
        }

        internal TimeZoneInformation(TimeZoneInfo zone)
        {
            Zone = zone;
        }

        internal TimeZoneInfo Zone { get; private set; }

        /// <summary>Minutes to add to local standard time to get UTC (UTC-5 gives 300).</summary>
        public int Bias
        {
            get { return -(int)Zone.BaseUtcOffset.TotalMinutes; }
        }

        public string DisplayName
        {
            get { return Zone.DisplayName; }
        }

        public string StandardName
        {
            get { return Zone.StandardName; }
        }

        internal void CopyFrom(TimeZoneInformation other)
        {
            Zone = other.Zone;
        }
    }

    public class TimeZoneCollection : List<TimeZoneInformation>
    {
        /// <summary>Fills the collection with the zones of this machine, west to east.</summary>
        public void Initialize()
        {
            Clear();
            foreach (TimeZoneInfo zone in TimeZoneInfo.GetSystemTimeZones())
            {
                Add(new TimeZoneInformation(zone));
            }
            Sort(delegate(TimeZoneInformation a, TimeZoneInformation b) { return b.Bias.CompareTo(a.Bias); });
        }
    }

    public static class DateTimeHelper
    {
        private static TimeZoneInformation _current;

        public static void GetTimeZoneInformation(ref TimeZoneInformation tzi)
        {
            if (tzi == null)
            {
                tzi = new TimeZoneInformation();
            }
            if (_current != null)
            {
                tzi.CopyFrom(_current);
            }
        }

        public static void SetTimeZoneInformation(TimeZoneInformation tzi)
        {
            _current = tzi;
        }
    }
}
