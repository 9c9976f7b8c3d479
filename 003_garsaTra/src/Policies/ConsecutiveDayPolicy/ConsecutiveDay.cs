/*
 * Applies consecutive-day overtime thresholds to work rows and exposes those thresholds as string
 * settings. At construction the rule reads its stored values and keeps those whose text starts
 * with 't'. From them it builds a map from day-in-a-row number (First=1 through Seventh=7) to
 * overtime and doubletime thresholds, plus a comma list of those numbers. Calculate then walks the
 * rows and resets the per-day totals on each new work date. For each row it looks up
 * ConsecutiveDayCount in the map, lets DataMethods.OTRecordAdjust work on the running totals, and
 * flags the row's PolicyStatus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.ConsecutiveDayPolicy
{
   internal class ConsecutiveDay : Rule<ConsecutiveDayConfig>
   {
      /// <summary>
      /// A comma-terminated list of the day numbers held in _dict, such as "6,7," when only the
      /// sixth and seventh days have enabled values; it stays empty when none do.
      /// </summary>
      string _inDayOfWeekString = string.Empty;
      /// <summary>
      /// Maps day-in-a-row number to its DayOTItem. OT comes from a value whose name has no
      /// trailing '2', and OT2 from one whose name ends in '2'. It is filled only by the
      /// constructors, so later setter calls don't change it.
      /// </summary>
      Dictionary<int, DayOTItem> _dict = new Dictionary<int, DayOTItem>();

      public ConsecutiveDay()
      {
         GenerateInDayOfWeekString();
      }

      /// <summary>
      /// Passes the display name and policy-group link to the base before the day map is built from
      /// the base's Values.
      /// </summary>
      public ConsecutiveDay(string PolicyGroupPolicyID)
         : base("Consecutive Day Overtime", PolicyGroupPolicyID)
      {
         GenerateInDayOfWeekString();
      }

      public override Guid RuleID
      {
         get
         {
            // A new Guid is parsed from the same literal on each call, so every instance reports
            // an equal identifier.
            return new Guid("{37E2053B-D520-453f-A6E7-5143EC33B45B}");
         }
      }

      #region PolicyStatusMask
      public override PolicyMask PolicyStatusMask
      {
         get { return PolicyMask.ConsecutiveDay; }
      }
      #endregion

      #region Calculate
      /// <summary>
      /// The column-name parameters are not read here. Each row is accessed through the fixed
      /// columns HoursWorked, WorkDate, ConsecutiveDayCount, Regular, OT1, OT2 and PolicyStatus.
      /// </summary>
      public override void Calculate(DataView dv, String EmployeeIDColumn, String HoursWorkedColumn, String WorkDateColumn, String PolicyGroupID, DateTime Start, DateTime End, DataView EmployeeList, String EmpListEmpIDCol)
      {
         garsaTra.Logging.Log.Information("OvertimeCalculator CalculateConsecutiveDay Calculating DayNumber");

         DayOTItem d = null;

         // Starting at MinValue makes the first row's date differ, so the first pass always runs
         // the reset.
         DateTime day = DateTime.MinValue;
         decimal dayRegH = 0;
         decimal dayOT1H = 0;
         decimal dayOT2H = 0;

         decimal cumTotalHours = 0;
         decimal hoursWorked = 0;
         bool useRegularHours = true;
         bool usingDoubleTime = false;
         bool found = false;

         foreach (DataRowView rv in dv)
         {
            DataRow row = rv.Row;

            hoursWorked = (decimal)row["HoursWorked"];

            // Totals restart whenever a row's date differs from the previous row's, so rows of one
            // date must be adjacent in dv. For example, dates 1,1,2 form two groups, but 1,2,1
            // form three.
            if (day.Date != ((DateTime)row["WorkDate"]).Date)
            {
               day = (DateTime)row["WorkDate"];

               dayOT1H = dayOT2H = dayRegH = cumTotalHours = 0;
               found = usingDoubleTime = false;
            }
            
            // The running total already includes this row when OTRecordAdjust receives it.
            cumTotalHours += hoursWorked;

            // A count with no map entry, such as 3 when only days 6 and 7 are enabled, leaves d
            // null and skips the adjustment.
            if (_dict.ContainsKey((int)row["ConsecutiveDayCount"]))
            {
                d = _dict[(int)row["ConsecutiveDayCount"]];
            }
            
            if (d != null)
            {
               // The day's totals and flags go by reference, so any change made here carries into
               // later rows of the same date.
               DataMethods.OTRecordAdjust(d, row, ref hoursWorked, ref cumTotalHours, ref dayRegH, ref dayOT1H, ref found, ref usingDoubleTime);
            }
            
            if (useRegularHours)
            {
               // Regular, OT1 and OT2 are read after the adjustment, so they add whatever values
               // the row holds at that point.
               dayRegH += (decimal)row["Regular"];
               dayOT1H += (decimal)row["OT1"];
               dayOT2H += (decimal)row["OT2"];
            }
            
            // Cleared so that a threshold found for one row is not applied to the next.
            d = null;
            // The bitwise OR keeps flags already set by other policies and adds this rule's bit.
            row["PolicyStatus"] = Convert.ToInt64(row["PolicyStatus"]) | Convert.ToInt64(PolicyStatusMask);
         }
      }
      #endregion

      #region Properties
      /// <summary>
      /// Each DayOT/DayOT2 pair reads and writes the stored value of the same name. The config
      /// control puts its overtime-start entry in the plain name and its doubletime-start entry in
      /// the name ending in 2.
      /// </summary>
      internal string FirstDayOT
      {
         get
         {
            return this["FirstDayOT"];
         }
         set
         {
            this["FirstDayOT"] = value.ToString();
         }
      }
      
      internal string FirstDayOT2
      {
         get
         {
            return this["FirstDayOT2"];
         }
         set
         {
            this["FirstDayOT2"] = value.ToString();
         }
      }
      
      internal string SecondDayOT
      {
         get
         {
            return this["SecondDayOT"];
         }
         set
         {
            this["SecondDayOT"] = value.ToString();
         }
      }
      
      internal string SecondDayOT2
      {
         get
         {
            return this["SecondDayOT2"];
         }
         set
         {
            this["SecondDayOT2"] = value.ToString();
         }
      }
      
      internal string ThirdDayOT
      {
         get
         {
            return this["ThirdDayOT"];
         }
         set
         {
            this["ThirdDayOT"] = value.ToString();
         }
      }
      
      internal string ThirdDayOT2
      {
         get
         {
            return this["ThirdDayOT2"];
         }
         set
         {
            this["ThirdDayOT2"] = value.ToString();
         }
      }
      
      internal string FourthDayOT
      {
         get
         {
            return this["FourthDayOT"];
         }
         set
         {
            this["FourthDayOT"] = value.ToString();
         }
      }
      
      internal string FourthDayOT2
      {
         get
         {
            return this["FourthDayOT2"];
         }
         set
         {
            this["FourthDayOT2"] = value.ToString();
         }
      }
      
      internal string FifthDayOT
      {
         get
         {
            return this["FifthDayOT"];
         }
         set
         {
            this["FifthDayOT"] = value.ToString();
         }
      }
      
      internal string FifthDayOT2
      {
         get
         {
            return this["FifthDayOT2"];
         }
         set
         {
            this["FifthDayOT2"] = value.ToString();
         }
      }
      
      internal string SixthDayOT
      {
         get
         {
            return this["SixthDayOT"];
         }
         set
         {
            this["SixthDayOT"] = value.ToString();
         }
      }
      
      internal string SixthDayOT2
      {
         get
         {
            return this["SixthDayOT2"];
         }
         set
         {
            this["SixthDayOT2"] = value.ToString();
         }
      }
      
      internal string SeventhDayOT
      {
         get
         {
            return this["SeventhDayOT"];
         }
         set
         {
            this["SeventhDayOT"] = value.ToString();
         }
      }
      
      internal string SeventhDayOT2
      {
         get
         {
            return this["SeventhDayOT2"];
         }
         set
         {
            this["SeventhDayOT2"] = value.ToString();
         }
      }

      /// <summary>
      /// Read-only, and fixed when the constructor ran.
      /// </summary>
      internal string InDayOfWeekString
      {
         get { return _inDayOfWeekString; }
      }
      #endregion

      #region GenerateInDayOfWeekString
      /// <summary>
      /// For example, Name "SixthDayOT2" with Value "t10" gives _dict[6].OT2 = 10. A Value whose
      /// first character is not 't' is ignored. Convert.ToInt32 throws if the text after the first
      /// character is not an integer.
      /// </summary>
      private void GenerateInDayOfWeekString()
      {
         StringBuilder builder = new StringBuilder();
         foreach (dsPoliciesAndGroups.PolicyValueRow pvr in Values)
         {
            if (pvr.Value[0] == 't')
            {
               int dayOfWeek = 0;
               bool firstDay = true;

               dayOfWeek = ParseDayOfWeek(pvr.Name.ToString());

               // A trailing '2' selects the doubletime slot, the same test ParseDayOfWeek uses to
               // decide how much to trim.
               if (pvr.Name[pvr.Name.Length - 1] == '2')
               {
                  firstDay = false;
               }

               // A day's OT and OT2 arrive as separate value rows, so one item is created on first
               // sight and both rows fill it.
               if (!_dict.ContainsKey(dayOfWeek))
                  _dict.Add(dayOfWeek, new DayOTItem());

               if( firstDay )
                  _dict[dayOfWeek].OT = Convert.ToInt32(pvr.Value.Substring(1));
               else
                  _dict[dayOfWeek].OT2 = Convert.ToInt32(pvr.Value.Substring(1));

            }
         }
         
         foreach (KeyValuePair<Int32, DayOTItem> kvp in _dict)
         {
               builder.AppendFormat("{0},", kvp.Key);
         }

         _inDayOfWeekString = builder.ToString();
      }

      /// <summary>
      /// Trims the suffix "DayOT" (5 characters) or "DayOT2" (6) and matches the remaining ordinal
      /// word, so "SeventhDayOT" becomes "Seventh" and then 7. An unmatched word returns 0.
      /// </summary>
      private int ParseDayOfWeek(string Name)
      {
         Settings s = new Settings();

         int dayOfWeek = 0;
         int lengthtoSlice = 5;

         if (Name[Name.Length - 1] == '2')
         {
            lengthtoSlice = 6;
         }

         switch (Name.Substring(0, Name.Length - lengthtoSlice))
         {
            case "First": dayOfWeek = 1; break;
            case "Second": dayOfWeek = 2; break;
            case "Third": dayOfWeek = 3; break;
            case "Fourth": dayOfWeek = 4; break;
            case "Fifth": dayOfWeek = 5; break;
            case "Sixth": dayOfWeek = 6; break;
            case "Seventh": dayOfWeek = 7; break;
         }
         return dayOfWeek;
      }
      #endregion

   }
}
