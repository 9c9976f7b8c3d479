/*
 * Extends Entity Framework's DbContext so that a save can stamp audit columns on pending inserts
 * and updates before it writes them. Two flags turn this on. When either flag is set, the pending
 * entries come from FieldSetter.GetContextChanges, and maps of column names to values are built
 * from UserContext. Each Added entry then gets the created map and each Modified entry gets the
 * modified map through FieldSetter.SetEntityField. After that, base.SaveChanges runs, and an
 * entity validation failure is rethrown with one combined message. The IDbContext members forward
 * to the matching DbContext members.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;

using garsaTra.Common;
using Database = System.Data.Entity.Database;
using garsaTra.DataLayer;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Context
{
    /// <summary>
    /// Abstract, so only derived contexts are created. Both constructors hand the connection
    /// straight to the base DbContext.
    /// </summary>
    public abstract class AuditableDbContext : DbContext, IDbContext
    {
        /// <summary>
        /// Reads Connections.CurrentEntityFrameworkConnection when the context is built and uses it
        /// as the base DbContext's name or connection string.
        /// </summary>
        public AuditableDbContext()
            : base(Connections.CurrentEntityFrameworkConnection)
        {
        }

        public AuditableDbContext(string Connection)
            : base(Connection)
        {
        }

        /// <summary>
        /// C# overload resolution prefers this parameterless override to the overload whose
        /// parameters are all optional. A plain SaveChanges() call therefore stamps no audit
        /// columns, and callers must pass true to get them.
        /// </summary>
        public override int SaveChanges()
        {
            return SaveChanges(false,
                               false);
        }

        /// <summary>
        /// The flags are independent. With only autoUpdateModifiedFields set, Added entries still
        /// go through SetEntityField, but they receive an empty created map.
        /// </summary>
        public int SaveChanges(bool autoUpdateCreatedFields = false,
                               bool autoUpdateModifiedFields = false)
        {
            if (autoUpdateCreatedFields ||
                autoUpdateModifiedFields)
            {
                // The change list is taken before any field is set, so each entry is classified by
                // the state it has at this point.
                IEnumerable<DbEntityEntry> contextChanges = FieldSetter.GetContextChanges(this);

                var createdFields = new Dictionary<string, object>();

                if (autoUpdateCreatedFields)
                {
                    // The user GUID is read once here for the created map. The modified map reads
                    // UserContext.LoggedInUser again.
                    Guid loggedInUser = UserContext.LoggedInUser;

                    {
                        {
                            // Each map takes its own DateTime.UtcNow, so CreatedDate and
                            // ModifiedDate stamped in the same save can differ slightly.
                            createdFields.Add("CreatedDate",
                                              DateTime.UtcNow);
                        }
                        {
                            createdFields.Add("CreatedByGUID",
                                              loggedInUser);
                        }
                        {
                            // Map values are boxed objects, so the cast decides that the setter
                            // receives a boxed short rather than the DeviceType value itself.
                            createdFields.Add("CreatedDeviceTypeID",
                                              (short) UserContext.DeviceType);
                        }
                        {
                            createdFields.Add("CreatedDeviceName",
                                              UserContext.DeviceName);
                        }
                    }
                }

                var modifiedFields = new Dictionary<string, object>();

                if (autoUpdateModifiedFields)
                {
                    {
                        modifiedFields.Add("ModifiedDate",
                                           DateTime.UtcNow);
                    }
                    {
                        modifiedFields.Add("ModifiedByGUID",
                                           UserContext.LoggedInUser);
                    }
                    {
                        modifiedFields.Add("ModifiedDeviceTypeID",
                                           (short) UserContext.DeviceType);
                    }
                    {
                        modifiedFields.Add("ModifiedDeviceName",
                                           UserContext.DeviceName);
                    }
                }

                // Only Added and Modified entries are touched. Deleted and Unchanged entries fall
                // through the switch unchanged.
                foreach (DbEntityEntry entry in contextChanges)
                {
                    switch (entry.State)
                    {
                        case EntityState.Added:
                        {
                            FieldSetter.SetEntityField(entry,
                                                       createdFields,
                                                       this, false, false, false);
                            break;
                        }
                                
                        case EntityState.Modified:
                        {
                            FieldSetter.SetEntityField(entry,
                                                       modifiedFields,
                                                       this, false, false, false);
                            break;
                        }
                    }
                }
            }

            // A validation failure reaches the caller as an exception whose message joins the
            // validation messages.
            int retVal = 0;

            try
            {
                // Runs Entity Framework validation and then the write. The count of written state
                // entries is returned unchanged.
                retVal = base.SaveChanges();
            }
            catch (DbEntityValidationException ex)
            {
                string validationMsg = "";
                foreach (DbEntityValidationResult result in ex.EntityValidationErrors)
                {
                    foreach (DbValidationError error in result.ValidationErrors)
                    {
                        validationMsg += error.ErrorMessage;
                    }
                }
                // Messages are joined with no separator. For example, "Name is required." and
                // "Code is too long." become "Name is required.Code is too long.". The original
                // errors and exception are kept as EntityValidationErrors and InnerException.
                // Other exceptions, such as update failures, propagate untouched.
                throw new DbEntityValidationException(validationMsg, ex.EntityValidationErrors, ex);
            }

            return retVal;
        }

        #region IDbContext Members        

        /// <summary>
        /// These are explicit interface implementations, reachable only through an IDbContext
        /// reference, and each one returns the base DbContext member of the same name.
        /// </summary>
        DbChangeTracker IDbContext.ChangeTracker
        {
            get { return base.ChangeTracker; }
        }

        Database IDbContext.Database
        {
            get { return base.Database; }
        }

        DbEntityEntry IDbContext.Entry(object entity)
        {
            return base.Entry(entity);
        }

        DbEntityEntry<TEntity> IDbContext.Entry<TEntity>(TEntity entity)
        {
            return base.Entry(entity);
        }

        IEnumerable<DbEntityValidationResult> IDbContext.GetValidationErrors()
        {
            return base.GetValidationErrors();
        }

        #endregion
    }
}
