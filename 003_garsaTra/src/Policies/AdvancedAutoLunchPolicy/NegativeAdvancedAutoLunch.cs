/*
 * Negative variant of the advanced auto lunch policy. When a row's limit is reached without enough
 * time off to count as a break, it creates an adjustment time record with its span negated. Row
 * loading and record filling are handed to base-class helpers. Deletion keeps only adjustment
 * records, matching the type this class creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies.DataLayer.AdvancedAutoLunch;
using garsaTra.Policies.QueryClasses;

namespace garsaTra.Policies.AdvancedAutoLunchPolicy
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
    public class NegativeAdvancedAutoLunch : AdvancedAutoLunch
    {
        public NegativeAdvancedAutoLunch()
        {
        }

        public NegativeAdvancedAutoLunch(string PolicyGroupPolicyID)
            : base("Negative Advanced Auto Lunch", PolicyGroupPolicyID)
        {
        }

        public override Guid RuleID
        {
            get { return new Guid("855C354D-CE9A-414E-AD02-972F53132178"); }
        }

        public override IQueryable<TimeRecord> GetTimeRecordsToBeDeleted(IQueryable<TimeRecord> TimeRecords, DateTime Start, DateTime End)
        {
            // Narrows the base selection to adjustment records, the only type this class creates.
            return base.GetTimeRecordsToBeDeleted(TimeRecords, Start, End).Where(TimeRecord => TimeRecord.TimeRecordTypeId == (short)TimeRecordTypes.AdjustmentTime);
        }

        public override List<AdvancedAutoLunchPolicyRow> GetPolicyDataRows(PolicyQueryRepository Repository, Guid PolicyGroupPolicyId)
        {
            return GetPolicyDataRows<NegativeAdvancedAutoLunchPolicyRow>(Repository, PolicyGroupPolicyId);
        }

        public override void SetTimeRecordValues(PolicyQueryRepository Repository, ParsedAutoLunchHelperRows ParsedRows, int I, Guid EmployeeGUID, int TotalHours, int TimeOffToUse)
        {
            if ((TotalHours >= ParsedRows.PolicyRows[I].MinutesWOBreak && ((NegativeAdvancedAutoLunchPolicyRow) ParsedRows.PolicyRows[I]).DeductTime && TimeOffToUse < ParsedRows.PolicyRows[I].MinutesToConstituteBreak))
            {
                TimeRecord timeRecord = Repository.CreateNewEntity<TimeRecord>(true);

                SetTimeRecordValues(timeRecord, EmployeeGUID, ParsedRows, I);

                timeRecord.TimeRecordTypeId = (short)TimeRecordTypes.AdjustmentTime;

                // These run after the base overload fills the record, so they override its type
                // and flip the sign of the span it set.
                timeRecord.TimeSpanMultiplier = -1;
                timeRecord.TimeSpan = -timeRecord.TimeSpan;
                timeRecord.Comments = "Negative " + timeRecord.Comments;
            }
        }
    }
}
