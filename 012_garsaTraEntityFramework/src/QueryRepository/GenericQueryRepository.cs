using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using garsaTra.AddIns;
using garsaTra.Common;
using garsaTra.EntityFramework.Common;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;
using EntityFramework.Extensions;


namespace garsaTra.EntityFramework.QueryRepository
{
    /// <summary>
    /// Generic data access over the IDbContext. Instances own the context and dispose it in
    /// Dispose.
    /// </summary>
    public abstract class GenericQueryRepository : IDisposable, IGenericQueryRepository
    {

        #region Fields - Private

        /// <summary>
        /// Null after Dispose or when the parameterless constructor is used. Every member that
        /// touches it throws until Context is set.
        /// </summary>
        protected IDbContext _dbContext;
        private List<string> _entityTypeList;

        #endregion

        #region Fields - Public

        public Dictionary<string, string> EntityDataDictionary;
        public event AddInsStatusEventHandler Status;
        public Boolean AutoUpdateCreatedFields = true;
        public Boolean AutoUpdateModifiedFields = true;

        #region Retrieval

        /// <summary>
        /// Returns an instance of any entity queryable type that can be sorted, filtered, paged.
        /// Example: TimeTest.GetAll<Entities.MachineType>(m => m.IsDesktop==true).OrderByDynamic(x=>x.Name).Page(1,1)
        /// </summary>
        public virtual IQueryable<TEntity> GetAll<TEntity>(bool queryLocal = false) where TEntity : class
        {
            return GetAll<TEntity>(null, queryLocal);
        }

        /// <summary>
        /// Returns an instance of any entity queryable type that can be sorted, filtered, paged.
        /// Example: TimeTest.GetAll<Entities.MachineType>(m => m.IsDesktop==true).OrderByDynamic(x=>x.Name).Page(1,1)
        /// </summary>
        public virtual IQueryable<IgarsaTraEntity> GetAll(string entityType)
        {
            return GetAll(GetEntityTypeFromString(entityType));
        }

        /// <summary>
        /// This function uses reflection to find the correct type.
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        private Type GetEntityTypeFromString(string entityType)
        {
            // A short name is tried in the entities namespace first, and then as a full type name.
            // Type.GetType without an assembly name searches only the calling assembly and
            // mscorlib.
            Type entityToReturn = Type.GetType("garsaTra.EntityFramework.Entities." + entityType);
            if (entityToReturn == null) //Try it all
            {
                entityToReturn = Type.GetType(entityType);
                if (entityToReturn == null)
                    throw new Exception(string.Format("Type {0} not found in garsaTra.EntityFramework.Entities.", entityType));
            }
            return entityToReturn;
        }

        /// <summary>
        /// Returns all entities of the given type as a queryable, without a filter.
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public virtual IQueryable<IgarsaTraEntity> GetAll(Type entityType)
        {
            // The cast holds only when the entity type implements IgarsaTraEntity. Otherwise it
            // throws InvalidCastException.
            return (IQueryable<IgarsaTraEntity>)_dbContext.Set(entityType).AsQueryable();
        }

        /// <summary>
        /// Returns an instance of any entity queryable type that can be sorted, filtered, paged.
        /// Example: TimeTest.GetAll<Entities.MachineType>(m => m.IsDesktop==true).OrderByDynamic(x=>x.Name).Page(1,1)
        /// </summary>
        public virtual IQueryable<TEntity> GetAll<TEntity>() where TEntity : class
        {
            return GetAll<TEntity>(null, false);
        }

        public virtual IQueryable<TEntity> GetAll<TEntity>(Expression<Func<TEntity, bool>> whereClause) where TEntity : class
        {
            return GetAll<TEntity>(whereClause, false);
        }


        /// <summary>
        /// This method requires that the Entity inherits from the IEntityCategory.  It will provide a list of categorized entities from a category holder all in one.
        /// </summary>
        public virtual IList<SelectableEntity<TEntity>> GetAllCategorized<TEntity>(IList<TEntity> queryable, Expression<Func<TEntity, bool>> whereClause = null) where TEntity : class 
        {
            // Keys that are not GUIDs parse to Guid.Empty. Only the first key column is used.
            Func<object, Guid> keyGetter =entity => {Guid entityKey;Guid.TryParse(GetEntityKey(entity).Values.First().ToString(), out entityKey);return entityKey; };

            //The ToList that you see within these lines are EXTREMELY IMPORTANT.  You must make everything executable by ToList() or you will 
            //encounter a nested error almost immediately.
            
            var allHolders = GetAll<CategoryHolder>(w => w.UnassignedDate == null).ToList();
            
            // Runs once per entity against an in-memory list of assigned holders. The result is
            // not cached, so the lookup is repeated for each field that reads it.
            Func<object, CategoryHolder> chFinder = entity => allHolders.FirstOrDefault(w => w.HolderGUID == keyGetter(entity) && !w.UnassignedDate.HasValue);

            return  queryable.Select(s => new SelectableEntity<TEntity>()
                                                {
                                                    Entity = s,
                                                    CategoryGUID = chFinder(s) == null ? Guid.Empty : chFinder(s).CategoryGUID,
                                                    Category = chFinder(s) == null ? null : chFinder(s).Category,
                                                    KeyValue = GetEntityKey(s)
                                                }).ToList();
            
        }

      

        /// <summary>
        /// Returns an instance of any entity queryable type that can be sorted, filtered, paged.
        /// Example: TimeTest.GetAll<Entities.MachineType>(m => m.IsDesktop==true).OrderByDynamic(x=>x.Name).Page(1,1)
        /// </summary>
        public virtual IQueryable<TEntity> GetAll<TEntity>(Expression<Func<TEntity, bool>> whereClause, bool queryLocal = false) where TEntity : class
        {

            // With queryLocal true, the filter runs in memory over Local rather than being
            // translated to SQL.
            return whereClause == null ? ContextLocal<TEntity>(queryLocal) : ContextLocal<TEntity>(queryLocal).Where(whereClause);
        }

        /// <summary>
        /// The results of this query may have undefined results while SaveChanges is being called on another thread.
        /// In Entity Framework, this is sometimes a requirement.  However, it carries additional risk.  Use with caution.
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="whereClause"></param>
        /// <returns></returns>
        public virtual IList<TEntity> GetAllIncludingLocal<TEntity>(Func<TEntity, bool> whereClause) where TEntity : class 
        {
            IEnumerable<TEntity> database, local;

            if (whereClause == null)
            {
                // Func is not an expression, so the filter runs in memory after the whole table
                // has been loaded.
                database = _dbContext.Set<TEntity>().ToList();
                local = _dbContext.Set<TEntity>().Local.ToList();
            }
            else
            {
                database = _dbContext.Set<TEntity>().Where(whereClause).ToList();
                local = _dbContext.Set<TEntity>().Local.Where(whereClause).ToList();
            }

            // Union removes duplicates by reference. Entities that are both loaded and tracked
            // appear once, and new Added entities are included.
            return database.Union(local).ToList();
        }
        public EntityState GetEntityState(Object entity)
        {
            return _dbContext.Entry(entity).State;
        }

        public BindingList<TEntity> GetBindingList<TEntity>(string includeEntity = "") where TEntity : class
        {
            // Both branches load into the context first. The binding list then tracks Local, so
            // later adds and removes in the grid reach the context.
            if (includeEntity == "")
                _dbContext.Set<TEntity>().Load();
            else
                _dbContext.Set<TEntity>().Include(includeEntity).Load();

            return _dbContext.Set<TEntity>().Local.ToBindingList();

        }

        public ObservableCollection<TEntity> GetDbSetLocal<TEntity>() where TEntity : class
        {
            return _dbContext.Set<TEntity>().Local;
        }

        /// <summary>
        /// Returns an instance of any entity queryable that can be sorted, filtered, paged.
        /// Example: TimeTest.GetAll<Entities.MachineType>().Single(m => m.MachineTypeGUID == new Guid("4EA27969-0A83-4DB1-AB79-0CB5763B0BE7");
        ///   Returns item by key passed in.
        /// </summary>
        /// <param name="keyValues">The primary key value of the object being retrieved.</param>
        public virtual TEntity GetById<TEntity>(params object[] keyValues) where TEntity : class
        {
            // Find returns a tracked or Added entity without a database query, and returns null
            // when nothing matches.
            return _dbContext.Set<TEntity>().Find(keyValues);
        }

        /// <summary>
        /// Returns an instance of any entity queryable that can be sorted, filtered, paged.
        /// Example: TimeTest.GetAll<Entities.MachineType>().Single(m => m.MachineTypeGUID == new Guid("4EA27969-0A83-4DB1-AB79-0CB5763B0BE7");
        ///   Returns item by key passed in.
        /// </summary>
        /// <param name="entityType">Example: "OrganizationBase"</param>
        /// <param name="keyValues">The primary key value of the object being retrieved.</param>
        public virtual object GetById(string entityType, params object[] keyValues)
        {
            return _dbContext.Set(GetEntityTypeFromString(entityType)).Find(keyValues);
        }

        /// <summary>
        /// Returns an instance of any entity queryable that can be sorted, filtered, paged.
        /// Example: TimeTest.GetAll<Entities.MachineType>().Single(m => m.MachineTypeGUID == new Guid("4EA27969-0A83-4DB1-AB79-0CB5763B0BE7");
        ///   Returns item by key passed in.
        /// </summary>
        /// <param name="entityType">Example: "OrganizationBase"</param>
        /// <param name="keyValues">The primary key value of the object being retrieved.</param>
        public virtual object GetById(Type entityType, params object[] keyValues)
        {
            return _dbContext.Set(entityType).Find(keyValues);
        }

        /// <summary>
        /// Checks to see if the items are to be queried from the local cache, and if so retrieves all
        /// items from the database if the cache has none.
        /// </summary>
        private IQueryable<TEntity> ContextLocal<TEntity>(bool queryLocal) where TEntity : class
        {
            if (queryLocal)
            {
                // When the cache already holds at least one entity, nothing is loaded. The result
                // can then be a partial set, for example after a single Find.
                if (_dbContext.Set<TEntity>().Local == null || _dbContext.Set<TEntity>().Local.Count == 0)
                    _dbContext.Set<TEntity>().Load();
                return _dbContext.Set<TEntity>().Local.AsQueryable();
            }
            return _dbContext.Set<TEntity>();
        }

        #endregion

        #region Adding/Deleting Entities

        /// <summary>
        /// This function creates an entity and loads it into the system.  If more than one primary key value is specified as a parameter, 
        /// the values will be filled into the new primary keys based on the ordering of the keys.
        /// Example: Using Organization Entities.  If you pass guid and name, in order, OrganizationGUID and OrganizationName, respectively, 
        ///   will be filled with the appropriate data.  Only fields that can be filled will be filled.
        /// </summary>
        public virtual TEntity CreateNewEntity<TEntity>(bool autoGenKey = true, params object[] keyValue) where TEntity : class
        {
            // The entity is added before its key is set. Setting the key later changes a tracked
            // Added entity.
            var newEntity = _dbContext.Set<TEntity>().Create();
            Add(newEntity);
            var primaryKey = GetEntityKey(newEntity);
            // Only a single GUID key is generated. An int key is left for the database. When there
            // are several keys, or autoGenKey is false, the supplied values fill the key columns
            // in key order.
            if ((primaryKey.Keys.Count == 1) && autoGenKey)
            {
                //Guid Primary Key
                if (primaryKey.Values.First() is Guid)
                    SetEntityField(newEntity, primaryKey.Keys.First(), Guid.NewGuid(), false);
                //AutoIncrment - No need to do anything - it will be given one.
            }
            else
            {
                // A null keyValue array throws here. The string overload checks for it.
                if (keyValue.Length > 0)
                    for (int i = 0; i < primaryKey.Keys.Count && i < keyValue.Length; i++)
                        //Fills each autogenerating column with the provided value
                        SetEntityField(newEntity, primaryKey.Keys.ElementAt(i), keyValue[i], false);
            }
            return newEntity;
        }

        public virtual object CreateNewEntity(string entityType, bool autoGenKey = true, params object[] keyValue)
        {
            var ourType = GetEntityTypeFromString(entityType);
            var newEntity = _dbContext.Set(ourType).Create(ourType);
            Add(ourType, newEntity);
            var primaryKey = GetEntityKey(newEntity);
            if ((primaryKey.Keys.Count == 1) && autoGenKey)
            {
                //Guid Primary Key
                if (primaryKey.Values.First() is Guid)
                    SetEntityField(newEntity, primaryKey.Keys.First(), Guid.NewGuid(), false);
                //AutoIncrment - No need to do anything - it will be given one.
            }
            else
            {
                if (keyValue != null && keyValue.Length > 0)
                    for (int i = 0; i < primaryKey.Keys.Count && i < keyValue.Length; i++)
                        //Fills each autogenerating column with the provided value
                        SetEntityField(newEntity, primaryKey.Keys.ElementAt(i), keyValue[i], false);
            }
            return newEntity;
        }

        /// <summary>
        /// Performs an add on the specified Entity type.  MUST be an Entity type (ending in *Base.cs) such as OrganizationBase
        /// </summary>
        public virtual void Add<TEntity>(TEntity entity) where TEntity : class
        {
            Add(entity.GetType(), entity);
        }

        /// <summary>
        /// Will add a range of TEntity items to the system.
        /// </summary>
        public virtual void Add<TEntity>(IEnumerable<TEntity> entities) where TEntity : class
        {
            foreach (var item in entities)
                Add(item.GetType(), item);
        }


        /// <summary>
        /// This function uses reflection to find the correct type and adds it to the collection. 
        /// </summary>
        public virtual void Add(string entityType, object entity)
        {
            Add(GetEntityTypeFromString(entityType), entity);
        }

        /// <summary>
        /// This function uses reflection to find the correct type and adds it to the collection. 
        /// </summary>
        public virtual void Add(object entity)
        {
            Add(entity.GetType(), entity);
        }
        /// <summary>
        /// This function uses reflection to find the correct type and adds it to the collection. 
        /// </summary>
        public virtual void Add(Type entityType, object entity)
        {
            _dbContext.Set(entityType).Add(entity);
        }

        public virtual int Update<TEntity>(Expression<Func<TEntity, bool>> filterExpression, Expression<Func<TEntity, TEntity>> updateExpression)
            where TEntity : class
        {
            // EntityFramework.Extended runs this as one bulk UPDATE in the database. It bypasses
            // the change tracker and Save, and returns the number of affected rows.
            return _dbContext.Set<TEntity>().Update(filterExpression, updateExpression);
        }


        /// <summary>
        /// Performs a delete on the specified Entity type.  MUST be an Entity type (ending in *Base.cs).
        /// </summary>
        public virtual void Delete<TEntity>(TEntity entity) where TEntity : class
        {
            _dbContext.Set<TEntity>().Remove(entity);
        }

        /// <summary>
        /// This function uses reflection to find the correct type and removes it from the collection. 
        /// </summary>
        public virtual void Delete(object entity)
        {
            _dbContext.Set(entity.GetType()).Remove(entity);
        }

        public virtual void DeleteAllRows<TEntity>() where TEntity : class
        {

            // Runs at once and bypasses the change tracker. Entities already tracked stay in
            // memory after their rows are gone.
            _dbContext.Database.ExecuteSqlCommand(string.Format("DELETE FROM {0}", FieldSetter.GetTableName<TEntity>(_dbContext)));
        }

        #endregion

        #region Validation

        /// <summary>
        /// This function will pop up with validation errors.  Runs a validation on the entire context.
        /// 
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<DbEntityValidationResult> GetValidaitonErrors()
        {
            return _dbContext.GetValidationErrors();
        }

        /// <summary>
        /// This function will return false if any of the items are not valid and display the error found right to its databind object.
        /// 
        /// This function utilizes the db context, so as such sets everything in the local collection if it is not already.
        /// </summary>
        /// <returns></returns>
        public virtual bool ValidateAndDisplayErrors(Control.ControlCollection controls, ErrorProvider errorProvider)
        {
            var valid = true;
            errorProvider.Clear();
            // Validates every tracked Added or Modified entity in the context, not only the ones
            // bound to these controls.
            foreach (var entityResult in _dbContext.GetValidationErrors())
            {
                if (!entityResult.IsValid)
                    DisplayEntityValidationErrors(controls, entityResult, errorProvider);
                valid &= entityResult.IsValid;
            }
            return valid;
        }
        #endregion
        #endregion

        #region Constructors - Public

        public GenericQueryRepository()
        {
        }

        public GenericQueryRepository(IDbContext context)
        {
            _dbContext = context;
        }

        #endregion

        #region Properties - Public

        public IDbContext Context
        {
            get { return _dbContext; }
            set { _dbContext = value; }
        }

        #endregion

        #region Methods - Public

        /// <summary>
        ///  Same as SaveChanges() in the Entity Framework.  This method also calls the AutoUpdate Created and Modified fields.
        /// </summary>
        /// <returns></returns>
        public virtual int Save()
        {
            // The two flags decide whether created and modified audit fields are filled during the
            // save.
            return _dbContext.SaveChanges(AutoUpdateCreatedFields, AutoUpdateModifiedFields);
        }

        /// <summary>
        /// Status is the only event, so setting it to null detaches every handler. The context is
        /// disposed once, and a second call does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            //Clean up the event container.
            if (Status != null)
                Status = null;

            if (_dbContext != null)
            {
                _dbContext.Dispose();
                _dbContext = null;
            }
        }

        /// <summary>
        /// Provides auto fill of things like DateModified and ModifiedByUser - Grabbed by GetValue pointing to the GUID of the current user.
        /// This function will also fill Master Company GUID and Is Deleted, both from flags.
        /// </summary>
        public void SetEntityField(object entity, Dictionary<string, object> fieldsValuesCollection, bool saveImmediately, bool throwErrOnFieldNotFound = true)
        {
            FieldSetter.SetEntityField(_dbContext.Entry(entity), fieldsValuesCollection, _dbContext, saveImmediately, AutoUpdateCreatedFields, AutoUpdateModifiedFields, throwErrOnFieldNotFound);
        }

        /// <summary>
        /// Provides auto fill of things like DateModified and ModifiedByUser - Grabbed by GetValue pointing to the GUID of the current user.
        /// This function will also fill Master Company GUID and Is Deleted, both from flags.
        /// </summary>
        public void SetEntityField(object entity, string fieldName, object value, bool saveImmediately, bool throwErrOnFieldNotFound = true)
        {
            FieldSetter.SetEntityField(_dbContext.Entry(entity), fieldName, value, _dbContext, saveImmediately, AutoUpdateCreatedFields, AutoUpdateModifiedFields, throwErrOnFieldNotFound);
        }

        /// <summary>
        /// Grabs the current entity value using reflection based off the string field name that was passed in.
        /// </summary>
        public object GetEntityFieldValue(object entity, string fieldName)
        {
            return EntityTypeInContext(entity) == false ? null : FieldSetter.GetEntityFieldValue(entity, fieldName, _dbContext, this);
        }

        public String GetEntityUDFValue(object entity, Guid UDFId)
        {
            object udfData = null;
            var entityUdf = entity as IUDFEntityData;
            if (entityUdf != null)
                udfData = entityUdf.GetUDFData(UDFId);

            return udfData != null ? udfData.ToString() : "";
        }

        /// <summary>
        /// Returns the properties based off a string property name and the type of entity that is being passed in.
        /// </summary>
        public object GetEntityFieldProperty(Type entityType, string fieldName, FieldSetter.EntityFacets entityFacet)
        {
            return EntityTypeInContext(entityType) == false ? null : FieldSetter.GetEntityFieldProperty(entityType, fieldName, entityFacet, _dbContext);
        }

        /// <summary>
        /// Returns a list of fields, which can also be used to set values.
        /// </summary>
        public List<string> GetEntityFieldList(Type entityType)
        {
            return EntityTypeInContext(entityType) == false ? null : FieldSetter.GetEntityFieldList(entityType, _dbContext);
        }

        /// <summary>
        /// This function grabs key values from the database on an Entity Table.  The best example is OrganizationBase - this one has a primary key GUID.  
        /// 
        /// The key is then returned as a dictionary with the key set to the name of the primary key column and the value being returned to be the value of the key.
        /// </summary>
        public Dictionary<string, object> GetEntityKey(object entity)
        {
            return EntityTypeInContext(entity) == false ? null : FieldSetter.GetEntityKey(entity, _dbContext);
        }

        private bool EntityTypeInContext(object entity)
        {
            return EntityTypeInContext(entity.GetType());
        }

        private bool EntityTypeInContext(Type entityType)
        {
            if (_entityTypeList == null)
                _entityTypeList = FieldSetter.GetEntityTypesInContext(_dbContext).ToList();
            // Derived proxy types match through their base type name, and plain POCOs match by
            // their own name.
            return _entityTypeList.Contains(entityType.BaseType.Name) || _entityTypeList.Contains(entityType.Name);
        }
        /// <summary>
        ///Returns True/False if any changes are in the ChangeTracker.
        /// </summary>
        public virtual bool HasChanges()
        {
            _dbContext.ChangeTracker.DetectChanges();
            // DetectChanges runs first so that edits to POCO properties not yet seen by the
            // tracker are counted.
            return FieldSetter.GetContextChanges(_dbContext).Any();
        }

        /// <summary>
        /// Returns True/False if the current entity was changed.  If the entity is new, the manner in which it is determined whether it has 
        /// changes is by creating a temporary, new entity and comparing all data.  The temporary entity is then removed.
        /// </summary>
        public virtual bool EntityHasChanges(object entity)
        {
            var entityName = GetEntityType(entity);
            object tempEntity = null;

            if (GetEntityState(entity) == EntityState.Added)
                tempEntity = CreateNewEntity(entityName, false, null); //We only create this for the purpose of comparasion.  We remove it later.

            var returnBool = FieldSetter.EntityHasChanges(entity, tempEntity, Context);
            //Need to remove the tempEntity if we create one so it is not persisted to the database. 
            if (tempEntity != null)

                _dbContext.Set(GetEntityTypeFromString(entityName)).Remove(tempEntity);

            return returnBool;
        }

        private string GetEntityType(object entity)
        {
            if (_entityTypeList == null)
                _entityTypeList = FieldSetter.GetEntityTypesInContext(_dbContext).ToList();

            // Proxy types resolve to the base entity name. Otherwise the full type name is
            // returned, which GetEntityTypeFromString accepts through its second lookup.
            return _entityTypeList.Contains(entity.GetType().BaseType.Name) ? entity.GetType().BaseType.Name : entity.GetType().ToString();
        }


        /// <summary>
        /// Similar to an 'undo' feature, this function cancels all changes that are in the collection to be saved.  AKA Discarding changes, or resetting.
        /// </summary>
        public virtual void CancelChanges()
        {
            // cancel the changes of all deleted or modified entities by setting EntityState to unchanged
            // setting EntityState to unchanged will not work for added entities so we simply Remove them
            foreach (var entry in _dbContext.ChangeTracker.Entries().Where(c => c.State == EntityState.Deleted || c.State == EntityState.Added || c.State == EntityState.Modified))
            {
                switch (entry.State)
                {
                    case EntityState.Added:
                        // Detaching drops an Added entity from the context, because setting it to
                        // Unchanged would keep it and save it later.
                        entry.State = EntityState.Detached;
                        break;
                    case EntityState.Modified:
                        entry.State = EntityState.Unchanged;
                        break;
                    case EntityState.Deleted:
                        entry.State = EntityState.Unchanged;
                        // Setting Unchanged alone leaves the current values as they are. Reload
                        // re-reads the row so any edits made before the delete are discarded.
                        entry.Reload(); //RESET THE VALUES
                        break;
                }
            }
        }


        public virtual void Reload(Object entity)
        {

            // Added entities have no row yet, so reloading them would fail.
            if (GetEntityState(entity) != EntityState.Added)
                _dbContext.Entry(entity).Reload();

        }

        public virtual void Reload(System.Collections.IEnumerable entitiesToReload)
        {
            foreach (Object item in entitiesToReload)
                Reload(item);
        }

        /// <summary>
        /// This function will reload the Entity from the database that is specified.  It will only do so if the entity exists.
        /// //Example control: editorGrid.
        /// </summary>
        public virtual void ReloadCollectionNavigationProperty(Object entity, string navigationProperty)
        {
            if (GetEntityState(entity) != EntityState.Added)
                _dbContext.Entry(entity).Collection(navigationProperty).Load();
        }

        #endregion

        #region DataBound (Excellent Code)

        /// <summary>
        /// This method is worth keeping, as the surface task to validating wpf and UI can be quite cumbersome. It requestions the validation flags off our entity using reflection.  Entities come with their own validation messages on POCOs.
        /// </summary>
        /// <example> 
        ///  //If you have a annotation for a field of [Required(ErrorMessage = "First name is required.)  public string FirstName{get;set;} - it will return the error.
        ///  
        ///  Usage:  If (ValidateAndDisplayErrors(this.Controls, errorProvider1) == false) return;
        /// </example>
        /// <remarks>
        /// This method can firstly be used on any .cs entity derived from ObjectBase.
        /// Secondly this method can be used in your data bound controls.
        /// </remarks>
        public static void DisplayEntityValidationErrors(Control.ControlCollection ctrls
                                               , DbEntityValidationResult validationResult
                                               , ErrorProvider ep)
        {
            //Loops through the list of controls.  For each control will call SetError and loop through each validation error to find the correct control to display the error message.
            ep.Clear();

            foreach (var validationError in validationResult.ValidationErrors)
                CommonMethods.LoopControls(ctrls, SetError, validationError, ep);
        }

        public static void SetError(Control c, params object[] args)
        {
            // LoopControls passes the error first and the provider second. This order must match.
            var dbValidationError = (DbValidationError)args[0];
            var errorProvider = (ErrorProvider)args[1];

            // The error is set once for each binding whose field name equals the property name. A
            // control with no matching binding is left unchanged.
            if (c.DataBindings != null)
                foreach (
                    var binding in
                        c.DataBindings.Cast<Binding>().Where(binding => binding.BindingMemberInfo.BindingField == dbValidationError.PropertyName))
                    errorProvider.SetError(c, dbValidationError.ErrorMessage);
        }
        #endregion

        /// <summary>
        /// Does nothing when the context is already null after Dispose. Otherwise it always creates
        /// a GarsaTraContext, whatever context type was injected.
        /// </summary>
        public virtual void ResetContext()
        {
            if (_dbContext != null)
            {
                _dbContext.Dispose();
                _dbContext = null;
                _dbContext = new GarsaTraContext();
            }
        }
    }
}
