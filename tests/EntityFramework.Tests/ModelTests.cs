/*
 * Builds GarsaTraContext through OfflineContext.Create and checks the Entity Framework 6 model:
 * the number of entity types, their table and view mappings, a composite key, and the SQL text
 * that two LINQ queries translate to. Calling ToString on an EF query gives its SQL text, so no
 * rows are read.
 */
using System;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.ExtensionMethods;
using garsaTra.EntityFramework.QueryRepository;
using Xunit;

namespace EntityFramework.Tests
{
    public class ModelTests
    {
        [Fact]
        public void GarsaTraContextModelHoldsEveryRegisteredMap()
        {
            using (GarsaTraContext context = OfflineContext.Create())
            {
                // The metadata workspace is reached through IObjectContextAdapter. The store space
                // (SSpace) entity sets carry the mapped table or view names.
                MetadataWorkspace workspace = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace;
                var storeSets = workspace.GetItems<EntityContainer>(DataSpace.SSpace).Single().BaseEntitySets.OfType<EntitySet>().ToList();

                // CommonContextInitializer registers 184 maps, one entity type each.
                Assert.Equal(184, workspace.GetItems<System.Data.Entity.Core.Metadata.Edm.EntityType>(DataSpace.CSpace).Count);
                Assert.Equal("tb_Employee", storeSets.Single(s => s.ElementType.Name == "Employee").Table);
                Assert.Equal("vw_CurrentClocks", storeSets.Single(s => s.ElementType.Name == "ViewCurrentClocks").Table);
                // The key members must come in this order, which matches their order in the key.
                Assert.Equal(new[] { "EmployeeGUID", "WorkDate" },
                    storeSets.Single(s => s.ElementType.Name == "EmployeeWorkDateFlag").ElementType.KeyMembers.Select(k => k.Name));
            }
        }

        [Fact]
        public void ModifiedTimeRecordsQueryTranslatesToSql()
        {
            using (GarsaTraContext context = OfflineContext.Create())
            {
                var repository = new TimeRecordQueryRepository(context);
                string sql = repository.GetModifiedTimeRecords(new DateTime(2020, 1, 1), new DateTime(2020, 1, 31), false).ToString();

                Assert.Contains("FROM [dbo].[tb_TimeRecord]", sql);
                // Active and not exported always matches; the flag gates only the first date clause.
                Assert.Contains("WHERE ((1 = [Extent1].[Status]) AND (0 = [Extent1].[Exported])) OR ((@p__linq__0 = 1) AND ([Extent1].[StartDate] >= @p__linq__1)", sql);
                Assert.Contains("OR (([Extent1].[StartDate] >= @p__linq__3) AND ([Extent1].[StopDate] IS NULL))", sql);
            }
        }

        [Fact]
        public void IncompletePolicyJobsAreThoseBelowCompleted()
        {
            using (GarsaTraContext context = OfflineContext.Create())
            {
                string sql = new QueryRepository(context).GetAll<PolicyQueueJob>().Incomplete().ToString();

                Assert.Contains("FROM [dbo].[tb_PolicyQueueJobs]", sql);
                // The Incomplete extension translates to a less-than comparison against 2 in the
                // SQL.
                Assert.Contains("< 2", sql);
            }
        }
    }
}
