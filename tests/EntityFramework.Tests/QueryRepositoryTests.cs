/*
 * Exercises the query repositories against an offline context. Each repository subclass overrides
 * the virtual GetAll query so that rows come from an in-memory Rows list instead of SQL. Each test
 * fills those rows and calls a repository or helper method that queries through GetAll. It then
 * asserts on the returned values or on the row objects it added, which the method changed in
 * place. A context is still created and disposed per test because every repository constructor
 * takes one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Common;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using Xunit;

namespace EntityFramework.Tests
{
    /// <summary>
    /// Repositories over an offline context whose queries are served from lists in memory instead of the database.
    /// </summary>
    public class QueryRepositoryTests
    {
        /// <summary>
        /// Row store shared by the in-memory repositories; it holds rows of any entity type, so one
        /// list can serve several entity sets at once.
        /// </summary>
        private class Rows
        {
            private readonly List<object> rows = new List<object>();

            /// <summary>
            /// Returns the same instance so that rows can be added in a chain, as the tests do.
            /// </summary>
            public Rows Add(object row)
            {
                rows.Add(row);
                return this;
            }

            /// <summary>
            /// Filters by runtime type with OfType, so rows of other entity types are skipped, and
            /// a null whereClause returns every row of that type; for example, after adding two
            /// AccountLinxExporterSettings and one TimeRecord, Query&lt;TimeRecord&gt;(null) yields
            /// only the TimeRecord.
            /// </summary>
            public IQueryable<TEntity> Query<TEntity>(Expression<Func<TEntity, bool>> whereClause)
            {
                // AsQueryable over a list runs the expression as LINQ to Objects, so predicates
                // are evaluated in memory rather than translated to SQL.
                IQueryable<TEntity> all = rows.OfType<TEntity>().AsQueryable();
                return whereClause == null ? all : all.Where(whereClause);
            }
        }

        /// <summary>
        /// Each in-memory subclass overrides only the where-clause overload of GetAll and ignores
        /// queryLocal, so every query from the base methods is answered from Rows.
        /// </summary>
        private class InMemoryQueryRepository : QueryRepository
        {
            public readonly Rows Rows = new Rows();
            public InMemoryQueryRepository(AgarsaTraContext context) : base(context) { }
            public override IQueryable<TEntity> GetAll<TEntity>(Expression<Func<TEntity, bool>> whereClause, bool queryLocal = false) { return Rows.Query(whereClause); }
        }

        private class InMemoryProductivity : ProductivityQueryRepository
        {
            public readonly Rows Rows = new Rows();
            public InMemoryProductivity(AgarsaTraContext context) : base(context) { }
            public override IQueryable<TEntity> GetAll<TEntity>(Expression<Func<TEntity, bool>> whereClause, bool queryLocal = false) { return Rows.Query(whereClause); }
        }

        /// <summary>
        /// Save is overridden to return 0, so update methods finish without a database write and
        /// their changes show only on the row objects.
        /// </summary>
        private class InMemoryPolicies : PolicyQueryRepository
        {
            public readonly Rows Rows = new Rows();
            public InMemoryPolicies(AgarsaTraContext context) : base(context) { }
            public override IQueryable<TEntity> GetAll<TEntity>(Expression<Func<TEntity, bool>> whereClause, bool queryLocal = false) { return Rows.Query(whereClause); }
            public override int Save() { return 0; }
        }

        [Fact]
        public void StoryBoardReplacesEachOfSeveralTokens()
        {
            Guid exporter = Guid.NewGuid();
            using (GarsaTraContext context = OfflineContext.Create())
            {
                var repository = new InMemoryQueryRepository(context);
                repository.Rows.Add(new AccountLinxExporterSettings { ExporterGUID = exporter, Name = "Company", Value = "acme" })
                               .Add(new AccountLinxExporterSettings { ExporterGUID = exporter, Name = "Branch", Value = "north" });

                // The template holds two tokens of the form %|Tok:ACLX:exporter:name|%; each is
                // expected to be replaced by the matching setting's Value in upper case ("acme"
                // becomes "ACME"), with the surrounding text kept.
                string pages = RalsaTixHelper.ReplaceStoryBoardTokens(string.Format("<pages>%|Tok:ACLX:{0}:Company|% / %|Tok:ACLX:{0}:Branch|%</pages>", exporter), repository);

                Assert.Equal("<pages>ACME / NORTH</pages>", pages);
            }
        }

        [Fact]
        public void CreateNewEntityFillsCompositeKeyInKeyOrder()
        {
            Guid employee = Guid.NewGuid();
            using (GarsaTraContext context = OfflineContext.Create())
            {
                // The key values follow the bool as params; the assertions expect them assigned in
                // the entity's key order, the employee GUID first and then the work date.
                EmployeeWorkDateFlag flag = new QueryRepository(context).CreateNewEntity<EmployeeWorkDateFlag>(false, employee, new DateTime(2020, 5, 6));

                Assert.Equal(employee, flag.EmployeeGUID);
                Assert.Equal(new DateTime(2020, 5, 6), flag.WorkDate);
            }
        }

        [Fact]
        public void OpenEndedBudgetHasLaborDetails()
        {
            Guid site = Guid.NewGuid(), activity = Guid.NewGuid();
            using (GarsaTraContext context = OfflineContext.Create())
            {
                var repository = new InMemoryProductivity(context);
                // The site and activity match the budget and the requested activity, and Regular =
                // 8 is the amount expected to come back as RegHours.
                repository.Rows.Add(new TimeRecord { EmployeeGuid = Guid.NewGuid(), SiteGuid = site, ActivityGuid = activity, Status = 1, Regular = 8m,
                                                     StartDate = new DateTime(2020, 2, 3, 7, 0, 0), StopDate = new DateTime(2020, 2, 3, 15, 0, 0) });
                // With EndDate null the budget has no upper bound, so a record after StartDate is
                // expected to fall inside it.
                var budget = new Budget { SiteGUID = site, StartDate = new DateTime(2020, 1, 1), EndDate = null };

                var detail = repository.GetLaborDetails(activity, budget).Single();

                Assert.Equal(8m, detail.RegHours);
            }
        }

        [Fact]
        public void UpdatePolicyGroupValuesChangesOnlyThatPolicy()
        {
            Guid policy = Guid.NewGuid(), otherPolicy = Guid.NewGuid();
            var mine = new PolicyGroupValue { PolicyGroupPolicyId = policy, NamedGroup = "Day", Name = "Hours", Value = "8" };
            var other = new PolicyGroupValue { PolicyGroupPolicyId = otherPolicy, NamedGroup = "Day", Name = "Minutes", Value = "30" };
            using (GarsaTraContext context = OfflineContext.Create())
            {
                var repository = new InMemoryPolicies(context);
                repository.Rows.Add(mine).Add(other);

                // Only names present in the dictionary are updated; the other row shares the named
                // group "Day" but belongs to another policy, so it must keep "30". The assertions
                // read the same objects that were added, because Rows stores references.
                repository.UpdatePolicyGroupValues(new Dictionary<string, string> { { "Hours", "10" } }, policy, "Day");

                Assert.Equal("10", mine.Value);
                Assert.Equal("30", other.Value);
            }
        }
    }
}
