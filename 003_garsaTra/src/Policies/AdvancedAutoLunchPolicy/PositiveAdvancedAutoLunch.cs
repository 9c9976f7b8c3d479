using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.Common;
using garsaTra.Policies.DataLayer.AdvancedAutoLunch;
using garsaTra.Policies.QueryClasses;
using garsaTra.Logging;
using System.Linq.Expressions;

namespace garsaTra.Policies.AdvancedAutoLunchPolicy
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    using TimeRecordType = garsaTra.Common.TimeRecordType;
    public class PositiveAdvancedAutoLunch : AdvancedAutoLunch
    {
        public PositiveAdvancedAutoLunch()
        {
        }

        public PositiveAdvancedAutoLunch(string PolicyGroupPolicyID)
            : base("Positive Advanced Auto Lunch", PolicyGroupPolicyID)
        {
        }

        public override Guid RuleID
        {
            get
            {
                return new Guid("B21AD58E-6628-475E-BA50-0F15CFCB0D36");
            }
        }

        public override IQueryable<TimeRecord> GetTimeRecordsToBeDeleted(IQueryable<TimeRecord> TimeRecords, DateTime Start, DateTime End)
        {
            IQueryable<TimeRecord> tempTimeRecords = base.GetTimeRecordsToBeDeleted(TimeRecords, Start, End); //Our base class will get lunches and punches
            // The base query returns both lunches and punches. This rule only ever creates lunch
            // records, so only lunches are cleared before recalculation and existing punches are
            // left in place.
            tempTimeRecords = tempTimeRecords.Where(TimeRecord => TimeRecord.TimeRecordTypeId == (int)TimeRecordType.Lunch); //But since we are positive we only want lunches

            return tempTimeRecords;
        }

        public override List<AdvancedAutoLunchPolicyRow> GetPolicyDataRows(PolicyQueryRepository Repository, Guid PolicyGroupPolicyId)
        {
            return GetPolicyDataRows<PositiveAdvancedAutoLunchPolicyRow>(Repository, PolicyGroupPolicyId);
        }

        public override void SetTimeRecordValues(PolicyQueryRepository Repository, ParsedAutoLunchHelperRows ParsedRows, int I, Guid EmployeeGUID, int TotalHours, int TimeOffToUse)
        {
            // Worked time reached MinutesWOBreak but time off stayed under
            // MinutesToConstituteBreak. This case is paid at BreakNotTakenMealRate.
            bool IsABreakRule = (TotalHours >= ParsedRows.PolicyRows[I].MinutesWOBreak && TimeOffToUse < ParsedRows.PolicyRows[I].MinutesToConstituteBreak); //A break occurs if the total work hours are greater than the limit and the time off does not meet our minutes to constitute a break
            // This uses IsABreakRule before the None checks below. So if BreakNotTakenMealRate is
            // None and the not-taken conditions hold, neither flag survives and no record is made.
            bool IsNotABreakRule = (TotalHours >= ParsedRows.PolicyRows[I].ShiftLengthMinutes && !IsABreakRule); //An anti-break occurs when the hours were greater than a certain limit, but the time off was greater than the minutes needed to constitute a break, or we didn't meet the necessary hours worked to constitute a break

            // A rate of None turns that case off entirely.
            if (((PositiveAdvancedAutoLunchPolicyRow)ParsedRows.PolicyRows[I]).BreakNotTakenMealRate == MealRate.None)
                IsABreakRule = false;

            if (((PositiveAdvancedAutoLunchPolicyRow)ParsedRows.PolicyRows[I]).BreakTakenMealRate == MealRate.None)
                IsNotABreakRule = false;

            if (IsNotABreakRule || IsABreakRule)
            {
                TimeRecord TimeRecord = Repository.CreateNewEntity<TimeRecord>();

                SetTimeRecordValues(TimeRecord, EmployeeGUID, ParsedRows, I);

                TimeRecord.TimeRecordTypeId = (short)TimeRecordType.Lunch;
                // This must come after the helper, because it prefixes the Comments the helper has
                // already filled in.
                TimeRecord.Comments = "Positive " + TimeRecord.Comments;

                // Minutes become hours with two decimals, e.g. 45 gives 0.75 and 20 gives 0.33.
                // Math.Round on a decimal rounds midpoints to even.
                decimal MealTime = Math.Round((decimal)(ParsedRows.PolicyRows[I].MealLengthMinutes / 60.0), 2);

                // The two flags cannot both be true, and None was excluded above, so exactly one
                // of Regular, OT1 or OT2 is set below.
                MealRate MealRateToUse = MealRate.Regular;

                if (IsNotABreakRule)
                    MealRateToUse = ((PositiveAdvancedAutoLunchPolicyRow)ParsedRows.PolicyRows[I]).BreakTakenMealRate;
                else if (IsABreakRule)
                    MealRateToUse = ((PositiveAdvancedAutoLunchPolicyRow)ParsedRows.PolicyRows[I]).BreakNotTakenMealRate;

                if (MealRateToUse == MealRate.Regular)
                    TimeRecord.Regular = MealTime;

                if (MealRateToUse == MealRate.Overtime1)
                    TimeRecord.Ot1 = MealTime;

                if (MealRateToUse == MealRate.Overtime2)
                    TimeRecord.Ot2 = MealTime;
            }
        }
    }
}
