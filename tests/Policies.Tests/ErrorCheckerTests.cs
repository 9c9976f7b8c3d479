/*
 * Runs PolicyErrorChecker's search for unbalanced days over an in-memory QueryRepository that
 * serves a list of TimeRecords to GetAll. Checker overrides LoadRepo to hand back that repository.
 * The test also sets the checker's settings field through Seams to a table whose
 * TimeSpanDiffAmount is 3, so both are in place before the query runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Settings = garsaTra.Settings;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Policies;
using Xunit;
using garsaTraDataSet = garsaTra.DataLayer.garsaTraDataSet;
using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;

namespace Policies.Tests
{
    /// <summary>
    /// The policy error checker's search for employees whose days do not add up, over time records
    /// held by a repository that keeps them in memory (its LoadRepo is the checker's own hook), with
    /// the tolerance read from a settings table.
    /// </summary>
    public class ErrorCheckerTests
    {
        private static readonly DateTime Monday = new DateTime(2024, 3, 4);

        private class MemoryRepository : QueryRepository
        {
            public readonly List<TimeRecord> Records = new List<TimeRecord>();

            public MemoryRepository() : base(null) { }

            public override IQueryable<TEntity> GetAll<TEntity>()
            {
                // OfType filters the single list by the requested type, so asking for any other
                // entity yields an empty query.
                return Records.OfType<TEntity>().AsQueryable();
            }
        }

        private class Checker : PolicyErrorChecker
        {
            public readonly MemoryRepository Repository = new MemoryRepository();

            public override QueryRepository LoadRepo() { return Repository; }
        }

        /// <summary>
        /// Minutes go to TimeSpan and hours to Regular and Ot1; each record has Ot2 at 0 and
        /// PolicyStatus at 1.
        /// </summary>
        private static void Add(MemoryRepository repository, Guid employee, DateTime workDate, int minutes, decimal regular, decimal ot1)
        {
            repository.Records.Add(new TimeRecord
            {
                TimeRecordGuid = Guid.NewGuid(), EmployeeGuid = employee, WorkDate = workDate, TimeSpan = minutes,
                Regular = regular, Ot1 = ot1, Ot2 = 0m, PolicyStatus = 1,
            });
        }

        [Fact]
        public void NonMatchingTimeSpans_ListsTheEmployeesWithADayOffByMoreThanTheSetMinutes()
        {
            Guid unbalanced = Guid.NewGuid(), withinTolerance = Guid.NewGuid(), split = Guid.NewGuid(), outside = Guid.NewGuid();
            Checker checker = new Checker();
            garsaTraDataSet.SettingsDataTable settings = new garsaTraDataSet.SettingsDataTable();
            settings.AddSettingsRow("TimeSpanDiffAmount", "3");
            Seams.SetField(checker, "_settings", new Settings(settings));

            // 600 minutes against 9 hours (540 minutes) is off by 60, well past the tolerance of
            // 3.
            Add(checker.Repository, unbalanced, Monday, 600, 8m, 1m);
            // 482 minutes against 8 hours (480 minutes) is off by 2, within the tolerance, so this
            // employee is not listed.
            Add(checker.Repository, withinTolerance, Monday, 482, 8m, 0m);
            // Two records of 300 minutes, each carrying 5 hours, make 600 minutes against 10 hours
            // for the day: balanced, so not listed.
            Add(checker.Repository, split, Monday, 300, 5m, 0m);
            Add(checker.Repository, split, Monday, 300, 3m, 2m);
            // 600 minutes against 8 hours is off by 120, but the record falls a week before the
            // searched range, so it is excluded.
            Add(checker.Repository, outside, Monday.AddDays(-7), 600, 8m, 0m);

            DataTable found = checker.GetEmployeeGuidsForEmployeesWithNonMatchingTimeSpans(Monday, Monday.AddDays(6));

            Assert.Equal(new[] { unbalanced }, found.Rows.Cast<DataRow>().Select(r => (Guid)r["EmployeeGUID"]));
        }
    }
}
