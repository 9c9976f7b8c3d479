// Stands in for EntityFramework.Extended's BatchExtensions.Update(filter, update): one set-based UPDATE of the rows
// that the filter selects, built from EF's own translation of the filter and the store mapping of the entity.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace EntityFramework.Extensions
{
    public static class BatchExtensions
    {
        /// <summary>
        /// Sets the members assigned in updateExpression on every row that matches filterExpression, in one UPDATE
        /// statement. The change tracker is bypassed; returns the number of rows changed.
        /// </summary>
        public static int Update<TEntity>(this IQueryable<TEntity> source, Expression<Func<TEntity, bool>> filterExpression,
            Expression<Func<TEntity, TEntity>> updateExpression) where TEntity : class
        {
            ObjectQuery<TEntity> query = ToObjectQuery(source.Where(filterExpression));
            ObjectContext context = query.Context;
            var init = updateExpression.Body as MemberInitExpression;
            if (init == null)
                throw new ArgumentException("The update expression must be a member initializer (x => new T { ... }).", "updateExpression");

            EntitySetMapping setMapping = context.MetadataWorkspace.GetItems<EntityContainerMapping>(DataSpace.CSSpace)
                .Single().EntitySetMappings.Single(m => m.EntitySet.ElementType.Name == typeof(TEntity).Name);
            MappingFragment fragment = setMapping.EntityTypeMappings.Single().Fragments.Single();
            Dictionary<string, string> columns = fragment.PropertyMappings.OfType<ScalarPropertyMapping>()
                .ToDictionary(p => p.Property.Name, p => p.Column.Name);
            EntitySet table = fragment.StoreEntitySet;
            string tableName = string.Format("[{0}].[{1}]", table.Schema, table.Table ?? table.Name);

            DbCommand factory = ((EntityConnection)context.Connection).StoreConnection.CreateCommand();
            var parameters = new List<object>();
            var sql = new StringBuilder("UPDATE j0 SET ");
            for (int i = 0; i < init.Bindings.Count; i++)
            {
                var assignment = (MemberAssignment)init.Bindings[i];
                // A value that reads the entity, such as x => new T { N = x.N + 1 }, throws here.
                // EntityFramework.Extended instead turns such a value into SQL that is computed
                // per row.
                if (new ParameterFinder(updateExpression.Parameters[0]).Find(assignment.Expression))
                    throw new NotSupportedException("Update values that read the entity itself are not supported: " + assignment.Member.Name);
                object value = Expression.Lambda(assignment.Expression).Compile().DynamicInvoke();
                DbParameter parameter = factory.CreateParameter();
                parameter.ParameterName = "p__update__" + i;
                parameter.Value = value ?? DBNull.Value;
                parameters.Add(parameter);
                sql.AppendFormat("{0}j0.[{1}] = @{2}", i == 0 ? "" : ", ", columns[assignment.Member.Name], parameter.ParameterName);
            }

            string select = query.ToTraceString();
            foreach (ObjectParameter queryParameter in query.Parameters)
            {
                DbParameter parameter = factory.CreateParameter();
                parameter.ParameterName = queryParameter.Name;
                parameter.Value = queryParameter.Value ?? DBNull.Value;
                parameters.Add(parameter);
            }
            sql.AppendFormat(" FROM {0} AS j0 INNER JOIN ({1}) AS j1 ON ", tableName, select);
            sql.Append(string.Join(" AND ", setMapping.EntitySet.ElementType.KeyMembers
                .Select(k => string.Format("j0.[{0}] = j1.[{0}]", columns[k.Name]))));

            return context.ExecuteStoreCommand(sql.ToString(), parameters.ToArray());
        }

        /// <summary>The ObjectQuery behind a DbSet/DbQuery (EF keeps it internal).</summary>
        private static ObjectQuery<TEntity> ToObjectQuery<TEntity>(IQueryable<TEntity> query)
        {
            var objectQuery = query as ObjectQuery<TEntity>;
            if (objectQuery != null)
                return objectQuery;
            object internalQuery = query.GetType().GetProperty("InternalQuery", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(query, null);
            return (ObjectQuery<TEntity>)internalQuery.GetType().GetProperty("ObjectQuery", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(internalQuery, null);
        }

        private class ParameterFinder : ExpressionVisitor
        {
            private readonly ParameterExpression parameter;
            private bool found;

            public ParameterFinder(ParameterExpression parameter)
            {
                this.parameter = parameter;
            }

            public bool Find(Expression expression)
            {
                Visit(expression);
                return found;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                found |= node == parameter;
                return node;
            }
        }
    }
}
