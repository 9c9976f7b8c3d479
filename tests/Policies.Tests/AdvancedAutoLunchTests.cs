/*
 * Drives the advanced auto lunch policies against an in-memory PolicyQueryRepository subclass. The
 * repository serves a day's time records and one fixed set of meal policy values, and it collects
 * created and deleted entities in lists that the tests inspect. Worked builds two 270-minute
 * records with a chosen gap between them, so a single number decides whether the policy sees a
 * break. Save does nothing, so every effect is read from those lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies;
using garsaTra.Policies.AdvancedAutoLunchPolicy;
using Xunit;

namespace Policies.Tests
{
    /// <summary>
    /// The advanced auto lunches over a day's records, their policy values and new and deleted
    /// records held by a repository that keeps them in memory.
    /// </summary>
    public class AdvancedAutoLunchTests
    {
        private static readonly Guid PolicyGroupPolicy = new Guid("B21AD58E-0000-0000-0000-000000000001");
        private static readonly DateTime Day = new DateTime(2024, 3, 4);

        private class Lunch : PositiveAdvancedAutoLunch
        {
            public override string PolicyGroupPolicyID { get { return PolicyGroupPolicy.ToString(); } }

            public override bool CheckIfUseClockTime() { return false; }
        }

        private class MemoryRepository : PolicyQueryRepository
        {
            public readonly List<TimeRecord> Records = new List<TimeRecord>();
            public readonly List<TimeRecord> Created = new List<TimeRecord>();
            public readonly List<object> Deleted = new List<object>();

            public MemoryRepository() : base(null) { }

            /// <summary>
            /// Filters by employee and by WorkDate between the dates of start and end inclusive,
            /// ignoring the time of day.
            /// </summary>
            public override IQueryable<TimeRecord> GetTimeRecords(Guid employeeGuid, DateTime start, DateTime end)
            {
                return Records.Where(r => r.EmployeeGuid == employeeGuid && r.WorkDate >= start.Date && r.WorkDate <= end.Date).AsQueryable();
            }

            public override IQueryable<PolicyGroupValue> GetPolicyGroupValues(Guid policyGroupPolicyId)
            {
                // With these values, the tests below see a 10-minute gap paid as a 0.5-hour meal
                // and a 45-minute gap paid nothing. Each value is wrapped as a PolicyGroupValue
                // under the named group "Meal".
                var values = new Dictionary<string, string>
                {
                    { "Order", "1" }, { "Description", "Meal" }, { "Minutes W/O Break", "300" }, { "Shift Length", "600" },
                    { "Meal Length", "30" }, { "Minutes to Constitute a Break", "30" }, { "Break Type", "0" },
                    { "Break Taken Meal Rate", "0" }, { "Break Not Taken Meal Rate", "1" },
                };
                return values.Select(v => new PolicyGroupValue { PolicyGroupPolicyId = policyGroupPolicyId, NamedGroup = "Meal", Name = v.Key, Value = v.Value }).AsQueryable();
            }

            /// <summary>
            /// Whatever TEntity is, this returns a new TimeRecord and logs it in Created; "as
            /// TEntity" yields null if the policy asks for any other type.
            /// </summary>
            public override TEntity CreateNewEntity<TEntity>(bool autoGenKey = true, params object[] keyValue)
            {
                TimeRecord record = new TimeRecord { TimeRecordGuid = Guid.NewGuid() };
                Created.Add(record);
                return record as TEntity;
            }

            /// <summary>
            /// Deletions are only recorded, not applied, so Records still holds the deleted entity.
            /// </summary>
            public override void Delete<TEntity>(TEntity entity) { Deleted.Add(entity); }

            public override int Save() { return 0; }
        }

        /// <summary>
        /// Two records from 07:00: 270 minutes, then gapMinutes without time, then 270 more. With a
        /// gap of 10, work runs 07:00-11:30 and 11:40-16:10.
        /// </summary>
        private static MemoryRepository Worked(int gapMinutes)
        {
            var repository = new MemoryRepository();
            DateTime start = Day.AddHours(7);
            foreach (var span in new[] { new { Start = start, Minutes = 270 }, new { Start = start.AddMinutes(270 + gapMinutes), Minutes = 270 } })
                repository.Records.Add(new TimeRecord
                {
                    TimeRecordGuid = Guid.NewGuid(), EmployeeGuid = TimeTable.Employee, WorkDate = Day, TimeRecordTypeId = 1, Status = 1,
                    StartDate = span.Start, StopDate = span.Start.AddMinutes(span.Minutes), TimeSpan = span.Minutes, TimeSpanMultiplier = 1,
                });
            return repository;
        }

        [Fact]
        public void PositiveAdvancedAutoLunch_PaysTheMealWhenTheGapIsTooShortToBeABreak()
        {
            MemoryRepository shortGap = Worked(10);
            new Lunch().EFCalculate(shortGap, TimeTable.Employee, Day, Day);

            TimeRecord meal = Assert.Single(shortGap.Created);
            // Regular 0.5 is the 30-minute meal length in hours.
            Assert.Equal(0.5m, meal.Regular);
            Assert.Equal(TimeTable.Employee, meal.EmployeeGuid);
            // Each source record is expected to carry a non-zero PolicyStatus once the policy has
            // processed it.
            Assert.All(shortGap.Records, r => Assert.NotEqual(0L, r.PolicyStatus));

            MemoryRepository realBreak = Worked(45);
            new Lunch().EFCalculate(realBreak, TimeTable.Employee, Day, Day);
            // A 45-minute gap is past the 30-minute break threshold, so no meal record is created.
            Assert.Empty(realBreak.Created);
        }

        [Fact]
        public void SortHelperRowsIntoRules_KeepsTheLongestRecordAcrossALongGap()
        {
            var records = new List<TimeRecord>();
            foreach (var span in new[] { new { Start = Day.AddHours(7), Minutes = 120 }, new { Start = Day.AddHours(12), Minutes = 60 } })
                records.Add(new TimeRecord
                {
                    TimeRecordGuid = Guid.NewGuid(), EmployeeGuid = TimeTable.Employee, WorkDate = Day, TimeRecordTypeId = 1, Status = 1,
                    StartDate = span.Start, StopDate = span.Start.AddMinutes(span.Minutes), TimeSpan = span.Minutes, TimeSpanMultiplier = 1,
                });
            // CreateHelperRows turns the records into helper rows for the day.
            // SortHelperRowsIntoRules then groups them against a single rule with a 600-minute
            // shift length.
            var lunch = new Lunch();

            // 07:00-09:00, a 180 minute gap, then 12:00-13:00.
            var parsed = lunch.SortHelperRowsIntoRules(lunch.CreateHelperRows(records.AsQueryable(), Day),
                new List<garsaTra.Policies.DataLayer.AdvancedAutoLunch.AdvancedAutoLunchPolicyRow> { new garsaTra.Policies.DataLayer.AdvancedAutoLunch.PositiveAdvancedAutoLunchPolicyRow { ShiftLengthMinutes = 600 } });

            // Across the 180-minute gap, only the 120-minute record is kept as the largest, not
            // the 60-minute one.
            Assert.Same(records[0], Assert.Single(parsed.LargestTimeRecords));
        }

        [Fact]
        public void NegativeAdvancedAutoLunch_DeletesItsOwnRecordButNotTheDaysOvertimeRounding()
        {
            MemoryRepository day = Worked(10);
            // An overtime rounding record built from the second worked record, with 0.25 of OT1.
            // It sits on the same day and must not be deleted.
            TimeRecord rounding = TimeRecordBuilder.NewOvertimeRoundingTimeRecord(false, new TimeRecordTimeValues { OT1 = 0.25m }, day.Records[1]);
            // An adjustment-time record with start and stop date types of 4: the shape this test
            // expects the negative policy to treat as its own lunch.
            var lunch = new TimeRecord
            {
                TimeRecordGuid = Guid.NewGuid(), EmployeeGuid = TimeTable.Employee, WorkDate = Day, Status = 1,
                TimeRecordTypeId = (short)TimeRecordTypes.AdjustmentTime, StartDateTypeId = 4, StopDateTypeId = 4,
            };
            day.Records.Add(rounding);
            day.Records.Add(lunch);

            new NegativeAdvancedAutoLunch().Delete(day, TimeTable.Employee, Day, Day);

            // Only this record reaches Deleted; the worked records and the rounding record are
            // left alone.
            Assert.Same(lunch, Assert.Single(day.Deleted));
        }
    }
}
