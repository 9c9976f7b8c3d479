/*
 * Turns stored day-of-week policy values into per-day overtime thresholds and a list of excluded
 * days, then applies them while walking time rows. Both constructors call
 * GenerateInDayOfWeekString, which fills _dict keyed by DayOfWeek from Values. The constructor
 * taking an ID also fills ExcludedOTDays. Calculate keeps running totals across consecutive rows
 * of one date. It hands each row whose weekday has an entry to DataMethods.OTRecordAdjust, and it
 * stamps every row's PolicyStatus with this rule's mask.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using garsaTra.Policies.DataLayer;
using garsaTra.Logging;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;


namespace garsaTra.Policies.SpecialDayOfWeekPolicy
{
    public class SpecialDayOfWeek : Rule<SpecialDayOfWeekConfig>
    {
        /// <summary>
        /// Leaves ExcludedOTDays null, so GenerateListOfExcludedOTDays must run before
        /// ExcludedOTDay is called.
        /// </summary>
        public SpecialDayOfWeek()
        {
            GenerateInDayOfWeekString();
        }


        public SpecialDayOfWeek(string PolicyGroupPolicyID)
            : base("Day of Week Overtime", PolicyGroupPolicyID)
        {
            GenerateInDayOfWeekString();
            GenerateListOfExcludedOTDays();
        }


        /// <summary>
        /// Raw threshold text per day: GenerateInDayOfWeekString only reads text that starts with a
        /// lowercase 't' followed by an integer, such as "t120", and skips anything else.
        /// </summary>
        internal string SundayOT
        {
            get { return this["SundayOT"]; }
            set { this["SundayOT"] = value.ToString(); }
        }

        internal string SundayOT2
        {
            get { return this["SundayOT2"]; }
            set { this["SundayOT2"] = value.ToString(); }
        }

        internal string MondayOT
        {
            get { return this["MondayOT"]; }
            set { this["MondayOT"] = value.ToString(); }
        }

        internal string MondayOT2
        {
            get { return this["MondayOT2"]; }
            set { this["MondayOT2"] = value.ToString(); }
        }

        internal string TuesdayOT
        {
            get { return this["TuesdayOT"]; }
            set { this["TuesdayOT"] = value.ToString(); }
        }

        internal string TuesdayOT2
        {
            get { return this["TuesdayOT2"]; }
            set { this["TuesdayOT2"] = value.ToString(); }
        }

        internal string WednesdayOT
        {
            get { return this["WednesdayOT"]; }
            set { this["WednesdayOT"] = value.ToString(); }
        }

        internal string WednesdayOT2
        {
            get { return this["WednesdayOT2"]; }
            set { this["WednesdayOT2"] = value.ToString(); }
        }

        internal string ThursdayOT
        {
            get { return this["ThursdayOT"]; }
            set { this["ThursdayOT"] = value.ToString(); }
        }

        internal string ThursdayOT2
        {
            get { return this["ThursdayOT2"]; }
            set { this["ThursdayOT2"] = value.ToString(); }
        }

        internal string FridayOT
        {
            get { return this["FridayOT"]; }
            set { this["FridayOT"] = value.ToString(); }
        }

        internal string FridayOT2
        {
            get { return this["FridayOT2"]; }
            set { this["FridayOT2"] = value.ToString(); }
        }

        internal string SaturdayOT
        {
            get { return this["SaturdayOT"]; }
            set { this["SaturdayOT"] = value.ToString(); }
        }

        internal string SaturdayOT2
        {
            get { return this["SaturdayOT2"]; }
            set { this["SaturdayOT2"] = value.ToString(); }
        }


        /// <summary>
        /// The setter stores "True" or "False", which Convert.ToBoolean parses back. Because those
        /// start with an uppercase letter, they never pass the lowercase 't' check in
        /// GenerateInDayOfWeekString.
        /// </summary>
        public virtual bool MondayExclude
        {
            get { return Convert.ToBoolean(this["MondayExclude"].ToString()); }
            set { this["MondayExclude"] = value.ToString(); }
        }

        public virtual bool TuesdayExclude
        {
            get { return Convert.ToBoolean(this["TuesdayExclude"].ToString()); }
            set { this["TuesdayExclude"] = value.ToString(); }
        }

        public virtual bool WednesdayExclude
        {
            get { return Convert.ToBoolean(this["WednesdayExclude"].ToString()); }
            set { this["WednesdayExclude"] = value.ToString(); }
        }

        public virtual bool ThursdayExclude
        {
            get { return Convert.ToBoolean(this["ThursdayExclude"].ToString()); }
            set { this["ThursdayExclude"] = value.ToString(); }
        }

        public virtual bool FridayExclude
        {
            get { return Convert.ToBoolean(this["FridayExclude"].ToString()); }
            set { this["FridayExclude"] = value.ToString(); }
        }

        public virtual bool SaturdayExclude
        {
            get { return Convert.ToBoolean(this["SaturdayExclude"].ToString()); }
            set { this["SaturdayExclude"] = value.ToString(); }
        }

        public virtual bool SundayExclude
        {
            get { return Convert.ToBoolean(this["SundayExclude"].ToString()); }
            set { this["SundayExclude"] = value.ToString(); }
        }

        #region private variables
        /// <summary>
        /// A weekday gets an entry only if at least one of its OT or OT2 values carried the 't'
        /// prefix; the other field then keeps its -1 default.
        /// </summary>
        private Dictionary<DayOfWeek, DayOTItem> _dict = new Dictionary<DayOfWeek, DayOTItem>();

        /// <summary>
        /// Comma-terminated list of configured weekday numbers.
        /// </summary>
        private string _inDayOfWeekString = string.Empty;
        #endregion


        #region Public Properties

        internal string InDayOfWeekString
        {
            get { return _inDayOfWeekString; }
        }

        public List<DayOfWeek> ExcludedOTDays { get; set; }
        #endregion

        #region Public Methods
        public virtual void GenerateInDayOfWeekString()
        {

            StringBuilder sb = new StringBuilder();
            DayOfWeek Day;
            bool IsFirst;

            // For example, Name "MondayOT2" with Value "t480" sets Monday's OT2 to 480.
            foreach (dsPoliciesAndGroups.PolicyValueRow pv in Values)
            {
                if (pv.Value[0] == 't')
                {
                    Day = DayOfWeek.Sunday;
                    IsFirst = true;
                    Day = ParseDayOfWeek(pv.Name.ToString());
                    // A trailing '2' in the name, as in "FridayOT2", routes the number to OT2; any
                    // other ending goes to OT.
                    if (pv.Name[pv.Name.Length - 1] == '2')
                    {
                        IsFirst = false;
                    }

                    // One item is created per weekday, so a day's OT and OT2 rows fill the same
                    // item. A repeated call keeps existing items and overwrites only the fields it
                    // finds.
                    if (!_dict.ContainsKey(Day))
                        _dict.Add(Day, new DayOTItem());

                    if (IsFirst)
                    {
                        _dict[Day].OT = Convert.ToInt32(pv.Value.Substring(1));
                    }
                    else
                    {
                        _dict[Day].OT2 = Convert.ToInt32(pv.Value.Substring(1));
                    }

                }
            }


            // Each key becomes its numeric value plus a comma, so Sunday and Saturday yield "0,6,"
            // (in dictionary order). An empty dictionary yields an empty string.
            foreach (KeyValuePair<DayOfWeek, DayOTItem> de in _dict)
            {
                sb.AppendFormat("{0},", (int)de.Key);
            }

            _inDayOfWeekString = sb.ToString();

        }

        /// <summary>
        /// Throws a NullReferenceException while ExcludedOTDays is still null.
        /// </summary>
        public bool ExcludedOTDay(DayOfWeek day)
        {

            return ExcludedOTDays.Contains(day);
        }

        /// <summary>
        /// Replaces the list on each call, adding days in Sunday-to-Saturday order for each flag
        /// that reads true.
        /// </summary>
        public void GenerateListOfExcludedOTDays()
        {
            ExcludedOTDays = new List<DayOfWeek>();

            if (SundayExclude)
            {
                ExcludedOTDays.Add(DayOfWeek.Sunday);
            }

            if (MondayExclude)
            {
                ExcludedOTDays.Add(DayOfWeek.Monday);
            }

            if (TuesdayExclude)
            {
                ExcludedOTDays.Add(DayOfWeek.Tuesday);
            }

            if (WednesdayExclude)
            {
                ExcludedOTDays.Add(DayOfWeek.Wednesday);
            }

            if (ThursdayExclude)
            {
                ExcludedOTDays.Add(DayOfWeek.Thursday);
            }

            if (FridayExclude)
            {
                ExcludedOTDays.Add(DayOfWeek.Friday);
            }

            if (SaturdayExclude)
            {
                ExcludedOTDays.Add(DayOfWeek.Saturday);
            }

        }


        #endregion

        #region IPolicyRule Members
        /// <summary>
        /// A new Guid is built on each read, always with the same value.
        /// </summary>
        public override Guid RuleID
        {
            get { return new Guid("{95184AD0-25AA-457c-9FA7-6AF4E0DFBF4C}"); }
        }

        public override PolicyMask PolicyStatusMask
        {
            get
            {
                return PolicyMask.SpecialDayOfWeek;
            }
        }

        /// <summary>
        /// Reads the fixed columns HoursWorked, WorkDate, Regular, OT1, OT2 and PolicyStatus; the
        /// direct casts throw if a column holds another type.
        /// </summary>
        public override void Calculate(
            DataView dv,
            string EmployeeIDColumn,
            string HoursWorkedColumn,
            string WorkDateColumn,
            string PolicyGroupID,
            DateTime Start,
            DateTime End,
            DataView EmployeeList,
            string EmpListEmpIDCol)
        {

            Log.Information("OvertimeCalculator CalculateSpecialDayOfWeek Calculating DayNumber");

            DayOTItem dtItem = null;

            // MinValue makes the first row start a new day unless its own date is MinValue.
            DateTime LastWorkDate = DateTime.MinValue;

            decimal regTotal = 0.0m;
            decimal ot1Total = 0.0m;
            decimal ot2Total = 0.0m;
            decimal totalHrs = 0.0m;
            decimal hrsWorked = 0.0m;
            bool calcTotals = true;
            bool ot1Excluded = false;
            bool ot2Excluded = false;


            foreach (DataRowView dr in dv)
            {
                DataRow row = dr.Row;

                hrsWorked = (decimal)row["HoursWorked"];

                // The totals cover one run of consecutive rows sharing a date, so the view's sort
                // order decides the runs. For two 8-hour rows on the 1st followed by one on the
                // 2nd, totalHrs goes 8, 16, then resets to 8.
                if (LastWorkDate.Date != ((DateTime)row["WorkDate"]).Date)
                {
                    LastWorkDate = (DateTime)row["WorkDate"];
                    regTotal = 0.0m;
                    ot1Total = 0.0m;
                    ot2Total = 0.0m;
                    totalHrs = 0.0m;
                    ot1Excluded = false;
                    ot2Excluded = false;

                }


                // Added before the adjustment, so OTRecordAdjust sees the day's hours including
                // this row.
                totalHrs += hrsWorked;


                if (_dict.ContainsKey(((DateTime)row["WorkDate"]).DayOfWeek))
                {
                    dtItem = _dict[((DateTime)row["WorkDate"]).DayOfWeek];
                }

                if (dtItem != null)
                {
                    // The totals and exclusion flags are passed by reference, so whatever that
                    // call leaves in them carries into the next row of the same date.
                    DataMethods.OTRecordAdjust(
                        dtItem,
                        row, ref hrsWorked, ref totalHrs, ref regTotal,
                        ref ot1Total, ref ot1Excluded, ref ot2Excluded);
                }


                if (calcTotals)
                {
                    // Read after the adjustment call, so these totals include whatever that call
                    // left in the row's columns.
                    regTotal += (decimal)row["Regular"];
                    ot1Total += (decimal)row["OT1"];
                    ot2Total += (decimal)row["OT2"];
                }

                // Cleared so a weekday without an entry does not reuse the previous row's item.
                dtItem = null;

                // Every row gets this rule's bit, adjusted or not, and bits already set stay on.
                row["PolicyStatus"] = Convert.ToInt64(row["PolicyStatus"]) | Convert.ToInt64(PolicyStatusMask);


            }
        }

        #endregion


        #region Private Methods
        /// <summary>
        /// Strips "OT" or "OT2" and parses the rest: "WednesdayOT" loses 2 characters and becomes
        /// "Wednesday". Enum.Parse here is case-sensitive and throws on any name that is not a
        /// DayOfWeek member.
        /// </summary>
        DayOfWeek ParseDayOfWeek(string Name)
        {
            int SubStringArg = 2;
            if (Name[Name.Length - 1] == '2')
            {
                SubStringArg = 3;
            }

            return (DayOfWeek)Enum.Parse(typeof(DayOfWeek), Name.Substring(0, Name.Length - SubStringArg));

        }
        #endregion
    }

}
