/*
 * The repository contract the rest of the library uses over an IDbContext. It covers querying
 * (generic or by type name), creating, adding, deleting, validating, saving, reloading and field
 * access by name. Change and state checks are included, along with categorized selectable lists.
 * EntityBindingSource relies on its non-generic Add and Delete. Context exposes the underlying
 * context, and ResetContext asks for it to be replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Linq;
using garsaTra.AddIns;
using garsaTra.EntityFramework.Common;
using System.Diagnostics.Contracts;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Interfaces
{
    public interface IGenericQueryRepository 
    {
        IQueryable<IgarsaTraEntity> GetAll(String entityType);
        /// <summary>
        /// With no argument, GetAll&lt;TEntity&gt;() binds to the parameterless overload below,
        /// because C# prefers the candidate that needs no defaulted parameter.
        /// </summary>
        IQueryable<TEntity> GetAll<TEntity>(bool queryLocal = false) where TEntity : class;
        IQueryable<TEntity> GetAll<TEntity>() where TEntity : class;

        IQueryable<TEntity> GetAll<TEntity>(Expression<Func<TEntity, bool>> whereClause) where TEntity : class;

        /// <summary>
        /// A call that passes only a where clause binds to the one-argument overload above, not
        /// this one, so queryLocal can only be reached by passing it explicitly.
        /// </summary>
        IQueryable<TEntity> GetAll<TEntity>(Expression<Func<TEntity, bool>> whereClause, bool queryLocal = false) where TEntity : class;

        /// <summary>
        /// Takes a compiled Func, not an Expression, so the filter runs as delegate code rather
        /// than being translated by a LINQ provider.
        /// </summary>
        IList<TEntity> GetAllIncludingLocal<TEntity>(Func<TEntity, bool> whereClause) where TEntity : class;

        BindingList<TEntity> GetBindingList<TEntity>(String includeEntity = "") where TEntity : class;

        TEntity GetById<TEntity>(params Object[] keyValues) where TEntity : class;

        /// <summary>
        /// Key values are taken as params, so a composite key is passed as several arguments in key
        /// order.
        /// </summary>
        TEntity CreateNewEntity<TEntity>(bool autoGenKey = true, params Object[] keyValue) where TEntity : class;
        Object CreateNewEntity(String entityType, bool autoGenKey = true, params Object[] keyValue);

        void Add<TEntity>(TEntity entity) where TEntity : class;

        void Add<TEntity>(IEnumerable<TEntity> entityList) where TEntity : class;

        void Add(Object entity);

        void Delete(Object entity);

        void Delete<TEntity>(TEntity entity) where TEntity : class;

        /// <summary>
        /// The member name is spelled "Validaiton" here, and implementers must match that spelling.
        /// </summary>
        IEnumerable<DbEntityValidationResult> GetValidaitonErrors();

        Boolean ValidateAndDisplayErrors(Control.ControlCollection controls, ErrorProvider errorProvider);

        int Save();

        void Dispose();
        
        /// <summary>
        /// throwErrOnFieldNotFound defaults to true, so an unknown field name is expected to raise
        /// an error unless the caller opts out.
        /// </summary>
        void SetEntityField(object entity, Dictionary<String, Object> fieldsValuesCollection, bool saveImmediately, bool throwErrOnFieldNotFound = true);
        void SetEntityField(object entity, String fieldName, Object value, bool saveImmediately, bool throwErrOnFieldNotFound = true);
        Object GetEntityFieldValue(object entity, String fieldName);
        Object GetEntityFieldProperty(Type entityType, string fieldName, FieldSetter.EntityFacets entityFacet);
        List<String> GetEntityFieldList(Type entityType);
        Dictionary<String, Object> GetEntityKey(Object entity);
        
        bool HasChanges();
        void CancelChanges();

        bool EntityHasChanges(Object entity);        
        String GetEntityUDFValue(Object entity, Guid UDFId);

        event AddInsStatusEventHandler Status;

        void Reload(IEnumerable entitiesToReload);
        void Reload(object entity);
        void ReloadCollectionNavigationProperty(object entity, String navigationProperty);
        


        EntityState GetEntityState(Object entity);

        /// <summary>
        /// Returns the rows wrapped as SelectableEntity items so that they carry a category and a
        /// check state. The where clause is optional.
        /// </summary>
        IList<SelectableEntity<TEntity>> GetAllCategorized<TEntity>(IList<TEntity> queryable, Expression<Func<TEntity, bool>> whereClause = null) where TEntity : class;
        IDbContext Context { get; }

        void ResetContext();
    }
}
