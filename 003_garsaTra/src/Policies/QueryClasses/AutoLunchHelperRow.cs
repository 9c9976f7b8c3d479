using System;
using garsaTra.EntityFramework.Entities;
using garsaTra.Policies.DataLayer.AdvancedAutoLunch;

namespace garsaTra.Policies.QueryClasses
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    /// <summary>
    /// Working row for auto lunch calculations: carries rounded times and the time record it came
    /// from.
    /// </summary>
    public class AutoLunchHelperRow
    {
        public DateTime Start { get; set; }   //pass in grid current time in object, get back rounded time object
        public DateTime End { get; set; }     //pass in grid current time out object, get back rounded time object
        public int TimeSpan { get; set; }     //take's in grid total hours, returns rounded total in hours
        /// <summary>
        /// Rows with RealRecord false are helper rows that are not meant to be saved.
        /// </summary>
        public bool RealRecord { get; set; }   //lets other methods know if this record should be saved or not
        public TimeRecord AssociatedTimeRecord { get; set; }
    }

    public class EmployeeHours
    {
        public int HoursTotal { get; set; }
        public int RecordsSummarized { get; set; }
        public Guid EmployeeGUID { get; set; }
        public DateTime WorkDate { get; set; }
    }

    /// <summary>
    /// Value equality on employee and work date, so one day per employee can be tracked in sets or
    /// as dictionary keys.
    /// </summary>
    public class IgnoreWorkDate : IEquatable<IgnoreWorkDate>
    {
        public Guid EmployeeGUID { get; set; }
        public DateTime WorkDate { get; set; }

        /// <summary>
        /// Throws if other is null.
        /// </summary>
        public bool Equals(IgnoreWorkDate other)
        {
            return EmployeeGUID == other.EmployeeGUID && WorkDate == other.WorkDate;
        }

        public override int GetHashCode()
        {
            //This was derived from http://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-overriding-gethashcode
            int hash = 17;
            hash = hash * 29 + EmployeeGUID.GetHashCode();
            hash = hash * 29 + WorkDate.GetHashCode();
            return hash;
        }
    }

    public class ExportedCount
    {
        public DateTime WorkDate { get; set; }
        public int NumberExported { get; set; }
    }

    public class ParsedAutoLunchHelperRows
    {
        public System.Collections.Generic.List<System.Collections.Generic.List<AutoLunchHelperRow>> ParsedHelperRows { get; set; }
        public System.Collections.Generic.List<TimeRecord> LargestTimeRecords { get; set; }
        public System.Collections.Generic.List<AdvancedAutoLunchPolicyRow> PolicyRows { get; set; }

        /// <summary>
        /// All lists start empty, never null, so callers can add to them without checking.
        /// </summary>
        public ParsedAutoLunchHelperRows()
        {
            ParsedHelperRows = new System.Collections.Generic.List<System.Collections.Generic.List<AutoLunchHelperRow>>();
            LargestTimeRecords = new System.Collections.Generic.List<TimeRecord>();
            PolicyRows = new System.Collections.Generic.List<AdvancedAutoLunchPolicyRow>();
        }
    }
}
