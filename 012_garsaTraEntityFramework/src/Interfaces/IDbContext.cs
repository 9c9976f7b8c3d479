/*
 * A context abstraction that mirrors Entity Framework's DbContext surface: change tracking,
 * entries, validation, sets and saving. Code can then work against an interface instead of a
 * concrete context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using garsaTra.Common;
using Database = System.Data.Entity.Database;

namespace garsaTra.EntityFramework.Interfaces
{
    public interface IDbContext
    {
        DbChangeTracker ChangeTracker { get; }
        void Dispose();
        Database Database { get; }
        DbEntityEntry Entry(object entity);
        DbEntityEntry<TEntity> Entry<TEntity>(TEntity entity) where TEntity : class;
        IEnumerable<DbEntityValidationResult> GetValidationErrors();
        int SaveChanges();
        /// <summary>
        /// Overload with two flags, named for updating created and modified fields, on top of the
        /// plain SaveChanges.
        /// </summary>
        int SaveChanges(bool autoUpdateCreatedFields, bool autoUpdateModifiedFields);
        DbSet<TEntity> Set<TEntity>() where TEntity : class;
        DbSet Set(Type entityType);

    }
}
