/*
 * For each day in a range, reads an employee's time records, builds an ordered list of worked
 * spans with gap rows between them, splits that list across the configured policy rows by each
 * row's shift length, and passes each share to a subclass that writes the auto-lunch record.
 * EFCalculate drives this in order: read the records, create auto-lunch records day by day, flag
 * the records with the AutoLunch policy status bit, then save. Generated records carry that bit
 * and Adjusted start and stop types. Because of the bit, later runs skip them when building helper
 * rows. Because of the Adjusted types, Delete finds them again, skipping any work date that has an
 * exported record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Logging;
using garsaTra.Policies.DataLayer.AdvancedAutoLunch;
using garsaTra.Policies.QueryClasses;
using BreakType = garsaTra.Common.BreakType;

namespace garsaTra.Policies.AdvancedAutoLunchPolicy
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    /// <summary>
    /// Subclasses supply the concrete policy row type through the abstract GetPolicyDataRows and
    /// decide how each parsed share becomes a time record through the abstract SetTimeRecordValues.
    /// </summary>
    public abstract class AdvancedAutoLunch : Rule<AdvancedAutoLunchConfig>
    {
        #region Constructors

        public AdvancedAutoLunch()
            : base()
        {
        }

        public AdvancedAutoLunch(string DisplayName, string PolicyGroupPolicyID)
            : base(DisplayName, PolicyGroupPolicyID)
        {
        }

        #endregion

        #region Constants - Private and Protected

        private string _inDayOfWeekString = string.Empty;

        #endregion
        #region Properties - Public, protected, friend, and private

        public override PolicyMask PolicyStatusMask
        {
            // This bit is written onto generated records and tested in CreateHelperRows and the
            // counting queries, so generated records never feed back into a new calculation.
            get { return PolicyMask.AutoLunch; }
        }
        private Dictionary<int, DayOTItem> _dict = new Dictionary<int, DayOTItem>();

        #endregion
        #region Public Methods
        
        /// <summary>
        /// Removes earlier generated records for the range and saves. Days with an exported record
        /// keep theirs, because DeleteAutoLunchTimeRecords checks each work date against the export
        /// counts.
        /// </summary>
        public void Delete(PolicyQueryRepository Repository, Guid EmployeeGUID, DateTime Start, DateTime End)
        {
            IQueryable<TimeRecord> timeRecords = Repository.GetTimeRecords(EmployeeGUID, Start, End);

            DeleteAutoLunchTimeRecords(timeRecords, Start, End, Repository);

            Repository.Save();
        }

        /// <summary>
        /// The advanced auto lunch rules calculate through EFCalculate; the DataView form is not
        /// offered.
        /// </summary>
        public override void Calculate(DataView dv, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupID, DateTime Start, DateTime End, DataView EmployeeList, string EmpListEmpIDCol)
        {
            throw new NotSupportedException();
        }

        public void EFCalculate(PolicyQueryRepository Repository, Guid EmployeeGUID, DateTime Start, DateTime End)
        {
            Log.Information("AdvancedAutoLunch Calculate");
            // The same query is handed to both steps below, so record creation and status flagging
            // work from one filter.
            IQueryable<TimeRecord> timeRecords = Repository.GetTimeRecords(EmployeeGUID, Start, End);

            CreateAutoLunchRecords(Repository, timeRecords, EmployeeGUID, Start, End);

            UpdateTimeRecords(Repository, timeRecords);

            Repository.Save();
        }

        public virtual void UpdateTimeRecords(PolicyQueryRepository Repository, IQueryable<TimeRecord> TimeRecords)
        {
            Repository.UpdatePolicyStatuses(TimeRecords, (long)this.PolicyStatusMask);
        }

        public void CreateAutoLunchRecords(PolicyQueryRepository Repository, IQueryable<TimeRecord> TimeRecords, Guid EmployeeGUID, DateTime Start, DateTime End)
        {
            List<TimeRecord> RecordsToInsert = new List<TimeRecord>();

            // Policy rows are loaded once and reused for every day. The ID string must parse as a
            // Guid, or the constructor throws FormatException.
            List<AdvancedAutoLunchPolicyRow> policyRows = GetPolicyDataRows(Repository, new Guid(this.PolicyGroupPolicyID));

            // The loop includes End. The day value keeps Start's time of day, and CreateHelperRows
            // compares it for equality with WorkDate.
            for (DateTime day = new DateTime(Start.Ticks); day <= End; day = day.AddDays(1.0))
            {
                List<AutoLunchHelperRow> helperRows = CreateHelperRows(TimeRecords, day);

                ParsedAutoLunchHelperRows parsedRows = SortHelperRowsIntoRules(helperRows, policyRows);

                ApplyPolicy(Repository, parsedRows, EmployeeGUID);
            }
        }

        public virtual void ApplyPolicy(PolicyQueryRepository Repository, ParsedAutoLunchHelperRows ParsedRows, Guid EmployeeGUID)
        {
            List<TimeRecord> TimeRecords = new List<TimeRecord>();

            // The base SortHelperRowsIntoRules adds one helper list per policy row. When the
            // counts differ, nothing is applied for the day.
            if (ParsedRows.ParsedHelperRows.Count == ParsedRows.PolicyRows.Count)
            {
                for (int i = 0; i < ParsedRows.ParsedHelperRows.Count; i++)
                {
                    int RealTimeSpanCount = 0;
                    int MealBreakTimeSpanCount = 0;
                    int LargestMealBreakTimeSpanCount = 0;

                    // Gap rows have RealRecord false, so their minutes are counted as break time.
                    // Real rows add to worked time.
                    foreach (AutoLunchHelperRow row in ParsedRows.ParsedHelperRows[i])
                    {
                        if (!row.RealRecord)
                        {
                            MealBreakTimeSpanCount += row.TimeSpan;

                            if (LargestMealBreakTimeSpanCount < row.TimeSpan)
                                LargestMealBreakTimeSpanCount = row.TimeSpan;
                        }
                        else
                        {
                            RealTimeSpanCount += row.TimeSpan;
                        }
                    }

                    // Meal breaks use the total of all gaps and rest breaks use only the longest
                    // gap. With gaps of 10 and 25 minutes, a meal rule gets 35 and a rest rule
                    // gets 25.
                    int counter = MealBreakTimeSpanCount;

                    if (ParsedRows.PolicyRows[i].BreakType == BreakType.RestBreak)
                        counter = LargestMealBreakTimeSpanCount;

                    SetTimeRecordValues(Repository, ParsedRows, i, EmployeeGUID, RealTimeSpanCount, counter);
                }
            }
        }

        /// <summary>
        /// Builds a record that starts at StartTime and stops TimeSpan minutes later. It copies
        /// site and activity from RecordToUse, which must not be null. Both date types are
        /// Adjusted, which is what GetTimeRecordsToBeDeleted selects on. PolicyStatus carries the
        /// AutoLunch bit, which keeps the record out of later helper rows and counts.
        /// </summary>
        public void SetTimeRecordValues(TimeRecord RecordToUpdate, TimeRecord RecordToUse, Guid EmployeeGUID, DateTime StartTime, int TimeSpan, string Description)
        {
            RecordToUpdate.EmployeeGuid = EmployeeGUID;
            RecordToUpdate.StartSiteGuid = RecordToUse.StartSiteGuid;
            RecordToUpdate.StartActivityGuid = RecordToUse.StartActivityGuid;
            RecordToUpdate.StartClockDate = StartTime;
            RecordToUpdate.TimeSpan = TimeSpan;
            RecordToUpdate.WorkDate = StartTime.Date;
            RecordToUpdate.StartDate = StartTime;
            RecordToUpdate.StartDateTypeId = (short)StartDateType.Adjusted;
            RecordToUpdate.StopSiteGuid = RecordToUse.StopSiteGuid;
            RecordToUpdate.StopActivityGuid = RecordToUse.StopActivityGuid;
            // For example, a StartTime of 12:00 with 30 minutes gives 12:30 for both stop fields.
            RecordToUpdate.StopClockDate = StartTime.AddMinutes(TimeSpan);
            RecordToUpdate.StopDate = StartTime.AddMinutes(TimeSpan);
            RecordToUpdate.StopDateTypeId = (short)StopDateType.Adjusted;
            RecordToUpdate.Comments = string.Format("Advanced Auto Lunch \"{0}\" policy generated record", Description);
            RecordToUpdate.TimeSpanMultiplier = 1;
            RecordToUpdate.PolicyStatus = (long)this.PolicyStatusMask;
            RecordToUpdate.Status = 1;
            RecordToUpdate.Regular = 0;
            RecordToUpdate.Ot1 = 0;
            RecordToUpdate.Ot2 = 0;
        }

        /// <summary>
        /// Places the meal at the midpoint of the policy row's helper rows, with the policy's meal
        /// length. The record used for site and activity is the one SortHelperRowsIntoRules chose
        /// for that index, which is null when no row with an associated record was collected.
        /// </summary>
        public void SetTimeRecordValues(TimeRecord RecordToUpdate, Guid EmployeeGUID, ParsedAutoLunchHelperRows ParsedRows, int I)
        {
            DateTime start = GetStartTime(ParsedRows.ParsedHelperRows[I], ParsedRows.PolicyRows[I].MealLengthMinutes);
            SetTimeRecordValues(RecordToUpdate, ParsedRows.LargestTimeRecords[I],
                            EmployeeGUID, start, ParsedRows.PolicyRows[I].MealLengthMinutes, ParsedRows.PolicyRows[I].Description);
        }

        /// <summary>
        /// Subclasses receive the worked minutes and the break minutes chosen in ApplyPolicy, and
        /// they decide whether a record is created or changed.
        /// </summary>
        public abstract void SetTimeRecordValues(PolicyQueryRepository Repository, ParsedAutoLunchHelperRows ParsedRows, int I, Guid EmployeeGUID, int TotalHours, int TimeOffToUse);

        /// <summary>
        /// Returns the first row's start plus half of all minutes in the list, counting gaps too.
        /// Rows starting at 08:00 and totalling 480 minutes give 12:00. An empty list throws from
        /// the indexer.
        /// </summary>
        private DateTime GetStartTime(List<AutoLunchHelperRow> list, int p)
        {
            DateTime ret = list[0].Start;

            int Hours = 0;
            foreach (AutoLunchHelperRow row in list)
            {
                Hours += row.TimeSpan;
            }
            // Integer division drops an odd minute, so 481 minutes gives an offset of 240.
            Hours = Hours / 2;

            return ret.AddMinutes(Hours);
        }

        /// <summary>
        /// Walks the helper rows once with a shared index j. Each policy row takes rows until its
        /// share of real minutes would pass ShiftLengthMinutes, then the next policy row continues
        /// from j. Rows left over after the last policy row are not assigned.
        /// </summary>
        public virtual ParsedAutoLunchHelperRows SortHelperRowsIntoRules(List<AutoLunchHelperRow> HelperRows, List<AdvancedAutoLunchPolicyRow> PolicyRows)
        {
            ParsedAutoLunchHelperRows ret = new ParsedAutoLunchHelperRows();
            ret.PolicyRows = PolicyRows;
            int j = 0;
            int AverageTimeSpanOver = 0;
            foreach (AdvancedAutoLunchPolicyRow row in PolicyRows)
            {
                List<AutoLunchHelperRow> rows = new List<AutoLunchHelperRow>();
                ret.ParsedHelperRows.Add(rows);
                int AccumulatedTimeSpan = 0;
                // This is reset for each policy row, because a nonzero value is what ends the
                // inner loop for the previous row.
                AverageTimeSpanOver = 0;
                TimeRecord NoneAdjustedTimeRecord = null;
                while ((j < HelperRows.Count) && AverageTimeSpanOver == 0)
                {
                    // Only real rows count toward the shift length. A gap row never makes the
                    // total pass the limit, so a gap row never reaches the split branch.
                    if (HelperRows[j].RealRecord)
                        AccumulatedTimeSpan += HelperRows[j].TimeSpan;

                    if (AccumulatedTimeSpan <= row.ShiftLengthMinutes)
                    {
                        //insert the row
                        rows.Add(HelperRows[j]);

                        // Adjusted and TimeSpan
                        if (HelperRows[j].AssociatedTimeRecord == null || (NoneAdjustedTimeRecord != null && NoneAdjustedTimeRecord.TimeSpan >= HelperRows[j].TimeSpan))
                        { }
                        else
                            NoneAdjustedTimeRecord = HelperRows[j].AssociatedTimeRecord;
                        
                        // j only advances when a row is fully taken. A split leaves j on the
                        // remainder for the next policy row.
                        j++;
                    }
                    else
                    {
                        //AccumulatedTimeSpan - ShiftLength represents the amount plus of the current row that needs to be inserted into the next row also
                        AverageTimeSpanOver = AccumulatedTimeSpan - row.ShiftLengthMinutes;

                        // When the overflow equals the whole row, the shift ended exactly before
                        // this row, so the row moves to the next policy row unchanged. For
                        // example, with a 300-minute shift and real rows of 240 and 120 minutes,
                        // the second row overflows by 60, so 60 minutes stay here and 60 go on.
                        if (AverageTimeSpanOver != HelperRows[j].TimeSpan)
                        {
                            //modify the end of the current row and add a new row with the remaining time
                            AutoLunchHelperRow partialRow = new AutoLunchHelperRow();
                            partialRow.Start = HelperRows[j].Start;
                            partialRow.End = HelperRows[j].End.AddMinutes(-AverageTimeSpanOver);
                            partialRow.TimeSpan = HelperRows[j].TimeSpan - AverageTimeSpanOver;
                            partialRow.RealRecord = HelperRows[j].RealRecord;
                            rows.Add(partialRow);

                            // The row is shortened in place, so the caller's list also sees the
                            // remainder.
                            HelperRows[j].Start = partialRow.End;
                            HelperRows[j].TimeSpan = AverageTimeSpanOver;

                            // Adjusted and TimeSpan
                            if (NoneAdjustedTimeRecord != null && NoneAdjustedTimeRecord.TimeSpan >= HelperRows[j].TimeSpan)
                            { }
                            else
                                NoneAdjustedTimeRecord = HelperRows[j].AssociatedTimeRecord;
                        }
                    }
                }

                // One entry is added per policy row, including null, so this list keeps the same
                // indexes as PolicyRows.
                ret.LargestTimeRecords.Add(NoneAdjustedTimeRecord);
            }

            return ret;
        }

        

        /// <summary>
        /// Produces the day's records ordered by StartDate as real rows. Where one record ends
        /// before the next starts, a gap row is inserted between them. A day with no eligible
        /// records gives an empty list.
        /// </summary>
        public virtual List<AutoLunchHelperRow> CreateHelperRows(IQueryable<TimeRecord> TimeRecords, DateTime day)
        {
            List<AutoLunchHelperRow> ret = new List<AutoLunchHelperRow>();
            var newTimeRecords = from r in TimeRecords where r.WorkDate == day select r;
            List<TimeRecord> list = (from r in newTimeRecords
                                     select r).OrderBy(r => r.StartDate).ToList<TimeRecord>();
            AutoLunchHelperRow lastRow = null;
            foreach (TimeRecord row in list)
            {
                // If a record of the day was exported, the day gets no helper rows
                if (row.Exported)
                {
                    // Any exported record on the day leaves the day with no rows at all, including
                    // rows already added.
                    ret.Clear();
                    break;
                }

                //Check if the row is one that has been calculated by the policy before
                if ((row.PolicyStatus & (long)PolicyMask.AutoLunch) != (long)PolicyMask.AutoLunch)
                {
                    // The setting is read again for each record.
                    bool useClockTime = CheckIfUseClockTime();
                    AutoLunchHelperRow alhRow = new AutoLunchHelperRow
                    {
                        Start = UseProperStartDate(row, useClockTime),
                        End = UseProperStopDate(row, useClockTime),

                        RealRecord = true,
                        AssociatedTimeRecord = row
                    };

                    // Real spans are rounded to the nearest minute, while gap spans below are
                    // truncated by the cast.
                    alhRow.TimeSpan = (int)Math.Round(new TimeSpan(alhRow.End.Ticks - alhRow.Start.Ticks).TotalMinutes);

                    // For example, records of 08:00–12:00 and 12:30–17:00 give a 240-minute row, a
                    // 30-minute gap row and a 270-minute row. Overlapping records give a negative
                    // gap span.
                    if (lastRow != null && lastRow.End != alhRow.Start)
                    {
                        ret.Add(new AutoLunchHelperRow
                        {
                            Start = lastRow.End,
                            End = alhRow.Start,
                            TimeSpan = (int)new TimeSpan(alhRow.Start.Ticks - lastRow.End.Ticks).TotalMinutes,
                            RealRecord = false
                        });
                    }

                    ret.Add(alhRow);

                    lastRow = alhRow;
                }
            }

            return ret;
        }

        public virtual bool CheckIfUseClockTime()
        {
            bool ret = false;

            using (Settings settings = new Settings())
            {
                ret = settings.UseClockTimeForPositiveAdvAutoLunch;
            }

            return ret;
        }

        /// <summary>
        /// StartDate must have a value or Nullable.Value throws. The clock date replaces it only
        /// when the setting is on and the clock date is present.
        /// </summary>
        private DateTime UseProperStartDate(TimeRecord Record, bool UseClockTime)
        {
            DateTime ret;

            ret = Record.StartDate.Value;

            if (UseClockTime)
            {
                if (Record.StartClockDate.HasValue)
                    ret = Record.StartClockDate.Value;
            }

            return ret;
        }

        /// <summary>
        /// Uses the same rule as the start date, applied to StopDate and StopClockDate.
        /// </summary>
        private DateTime UseProperStopDate(TimeRecord Record, bool UseClockTime)
        {
            DateTime ret;

            ret = Record.StopDate.Value;

            if (UseClockTime)
            {
                if (Record.StopClockDate.HasValue)
                    ret = Record.StopClockDate.Value;
            }

            return ret;
        }

        /// <summary>
        /// Groups per employee and work date over the range, leaving out records with status
        /// Nothing and generated auto-lunch records. It sums their minutes and counts them.
        /// </summary>
        public static IQueryable<EmployeeHours> GetEmployeeHoursBasedOnWorkDate(IQueryable<TimeRecord> TimeRecords, DateTime Start, DateTime End)
        {
            var records = from tr in TimeRecords
                               where Start <= tr.WorkDate && tr.WorkDate <= End
                                   && tr.Status != (short)TimeRecordStatus.Nothing
                                   && (tr.PolicyStatus & (long)PolicyMask.AutoLunch) != (long)PolicyMask.AutoLunch
                               group tr by new { WorkDate = tr.WorkDate.Value, tr.EmployeeGuid } into g
                               select new EmployeeHours
                               {
                                   HoursTotal = g.Sum(tr => tr.TimeSpan).Value,
                                   RecordsSummarized = g.Count(),
                                   EmployeeGUID = g.Key.EmployeeGuid,
                                   WorkDate = g.Key.WorkDate
                               };
            
            return records;
        }
                
        #endregion
        #region Private and Protected Methods
                
        /// <summary>
        /// The export check runs for each candidate record. Child collections are emptied before
        /// the record itself is deleted.
        /// </summary>
        public void DeleteAutoLunchTimeRecords(IQueryable<TimeRecord> TimeRecords, DateTime Start, DateTime End, PolicyQueryRepository Repository)
        {
            IQueryable<ExportedCount> exportCounts = GetExportedAndNotExportedCounts(TimeRecords, Start, End);

            IQueryable<TimeRecord> timeRecordQuery = GetTimeRecordsToBeDeleted(TimeRecords, Start, End);

            // The query is materialised before records are deleted from the repository.
            var timeRecords = timeRecordQuery.ToArray();

            for (int count = timeRecords.Count(), i = 0; i < count; i++)
            {
                TimeRecord row = timeRecords[i];

                if (!WasExported(timeRecords[i].WorkDate.Value, exportCounts))
                {
                    RemoveTimeRecordOtherDatas(row);

                    RemoveRawEventsTimeRecords(row);

                    Repository.Delete(timeRecords[i]);
                }
            }
        }

        /// <summary>
        /// Matches on calendar day only, ignoring employee and time of day, and uses the first
        /// matching count. When no count matches, the date counts as not exported.
        /// </summary>
        public virtual bool WasExported(DateTime dateTime, IQueryable<ExportedCount> exportedAndNotExportedCounts)
        {
            var matchedCounts = from c in exportedAndNotExportedCounts
                                where c.WorkDate.Day == dateTime.Day
                                && c.WorkDate.Month == dateTime.Month
                                && c.WorkDate.Year == dateTime.Year
                                select c;

            ExportedCount info = (from c in matchedCounts
                                  select c).FirstOrDefault<ExportedCount>();

            return ((info != null) && (info.NumberExported > 0));
        }

        /// <summary>
        /// Selects records that are not exported in the range whose start and stop types are both
        /// Adjusted, which are the types SetTimeRecordValues writes.
        /// </summary>
        public virtual IQueryable<TimeRecord> GetTimeRecordsToBeDeleted(IQueryable<TimeRecord> TimeRecords, DateTime Start, DateTime End)
        {
            var records = from TimeRecord
                                   in TimeRecords
                               where TimeRecord.Exported == false
                                    && Start <= TimeRecord.WorkDate
                                    && TimeRecord.WorkDate <= End
                                    && TimeRecord.StartDateTypeId == (int)StartDateType.Adjusted
                                    && TimeRecord.StopDateTypeId == (int)StopDateType.Adjusted
                               select TimeRecord;
            return records;
        }

        public void RemoveRawEventsTimeRecords(TimeRecord row)
        {
            // The first element is taken repeatedly instead of enumerating, so the collection can
            // shrink during removal. An override of RemoveRawEventsTimeRecord must remove the
            // element, or this loop never ends.
            while (row.RawEventsTimeRecord.Count > 0)
            {
                RawEventsTimeRecord otherDataRow = row.RawEventsTimeRecord.First<RawEventsTimeRecord>();

                RemoveRawEventsTimeRecord(row, otherDataRow);
            }
        }

        public virtual void RemoveRawEventsTimeRecord(TimeRecord row, RawEventsTimeRecord otherDataRow)
        {
            row.RawEventsTimeRecord.Remove(otherDataRow);
        }

        public void RemoveTimeRecordOtherDatas(TimeRecord row)
        {
            // This follows the same pattern as RemoveRawEventsTimeRecords, and an override of
            // RemoveTimeRecordOtherData must shrink the collection for the same reason.
            while (row.TimeRecordOtherData.Count > 0)
            {
                TimeRecordOtherData otherDataRow = row.TimeRecordOtherData.First<TimeRecordOtherData>();

                RemoveTimeRecordOtherData(row, otherDataRow);
            }
        }

        public virtual void RemoveTimeRecordOtherData(TimeRecord row, TimeRecordOtherData otherDataRow)
        {
            row.TimeRecordOtherData.Remove(otherDataRow);
        }

        /// <summary>
        /// Produces one count per employee and work date, where NumberExported is how many eligible
        /// records on that date are exported. The filters match GetEmployeeHoursBasedOnWorkDate.
        /// </summary>
        public virtual IQueryable<ExportedCount> GetExportedAndNotExportedCounts(IQueryable<TimeRecord> TimeRecords, DateTime StartSpan, DateTime EndSpan)
        {
            var records = (from tr in TimeRecords
                           where StartSpan <= tr.WorkDate && tr.WorkDate <= EndSpan
                                && tr.Status != (int)TimeRecordStatus.Nothing
                                && (tr.PolicyStatus & (int)PolicyMask.AutoLunch) != (int)PolicyMask.AutoLunch
                           group tr by new { tr.EmployeeGuid, WorkDate = tr.WorkDate.Value } into g
                           select new ExportedCount
                           {
                               WorkDate = g.Key.WorkDate,
                               NumberExported = g.Sum(tr => tr.Exported ? 1 : 0)
                           });

            return records;
        }
        
        /// <summary>
        /// Builds one policy row per NamedGroup by applying each name and value pair as a
        /// parameter. A later pair with the same name is applied after an earlier one.
        /// </summary>
        protected List<AdvancedAutoLunchPolicyRow> GetPolicyDataRows<Aalpr>(PolicyQueryRepository Repository, Guid PolicyGroupPolicyId)
            where Aalpr : AdvancedAutoLunchPolicyRow, new()
        {
            IQueryable<PolicyGroupValue> groupRows = Repository.GetPolicyGroupValues(PolicyGroupPolicyId);

            Dictionary<string, AdvancedAutoLunchPolicyRow> AALPRs = new Dictionary<string, AdvancedAutoLunchPolicyRow>();

            foreach (PolicyGroupValue groupValue in groupRows)
            {
                if (!AALPRs.Keys.Contains(groupValue.NamedGroup))
                {
                    AALPRs[groupValue.NamedGroup] = new Aalpr();
                    AALPRs[groupValue.NamedGroup].NamedGroup = groupValue.NamedGroup;
                    AALPRs[groupValue.NamedGroup].PolicyGroupPolicyID = PolicyGroupPolicyId;
                }

                AALPRs[groupValue.NamedGroup].SetParameter(groupValue.Name, groupValue.Value);
            }

            List<AdvancedAutoLunchPolicyRow> ret = new List<AdvancedAutoLunchPolicyRow>();

            foreach (var value in AALPRs.Values)
            {
                ret.Add(value);
            }
            
            // Rows are sorted by Order ascending, and SortHelperRowsIntoRules fills them in that
            // order.
            ret.Sort(delegate(AdvancedAutoLunchPolicyRow a, AdvancedAutoLunchPolicyRow b) { return a.Order - b.Order; });

            return ret;
        }

        /// <summary>
        /// Subclasses implement this, usually by calling the generic overload with their own row
        /// type.
        /// </summary>
        public abstract List<AdvancedAutoLunchPolicyRow> GetPolicyDataRows(PolicyQueryRepository Repository, Guid PolicyGroupPolicyId);
        #endregion
    }
}
