/*
 * Static helpers that work with entities through an IDbContext and Entity Framework metadata. They
 * read and write fields by name, detect changes, and read facets, keys and table names, plus
 * provide small XML and DataTable utilities. Many lookups use entity.GetType().BaseType, so they
 * expect runtime types derived from the mapped entity class. The metadata helpers match
 * conceptual-model entity types by class name. Field writes convert each value through its string
 * form using the property type's TypeDescriptor converter, and can save at once through the
 * context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Xml;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.Logging;


namespace garsaTra.EntityFramework
{
    public static class FieldSetter {

        /// <summary>
        /// Calls DetectChanges first so that property edits made without notification are seen. It
        /// then yields only added, modified and deleted entries, evaluated lazily.
        /// </summary>
        public static IEnumerable<DbEntityEntry> GetContextChanges(IDbContext context) {
            context.ChangeTracker.DetectChanges();
            return context.ChangeTracker.Entries().Where(c => c.State == EntityState.Modified ||
                c.State == EntityState.Added || c.State == EntityState.Deleted);
        }


        /// <summary>
        /// Resolves the name in three steps. First it tries a tracked property's current value.
        /// Failing that, it reads a public property found on the base type by reflection. Failing
        /// that, it invokes a base-type method of that name with the context as its only argument.
        /// Returns null when none of these match.
        /// </summary>
        public static object GetEntityFieldValue(object entity, string fieldName, IDbContext context, IGenericQueryRepository gqr = null) {
            object tReturn = null;
            var tEntry = context.Entry(entity);
            if (tEntry.CurrentValues.PropertyNames.Contains(fieldName)) {
                tReturn = tEntry.CurrentValues[fieldName];
            } else if ((from p in entity.GetType().BaseType.GetProperties()
                        where p.MemberType == MemberTypes.Property && p.Name == fieldName
                        select p).Count() > 0) {
                tReturn = entity.GetType().BaseType.GetProperty(fieldName).GetValue(entity, null);
            } else if ((from p in entity.GetType().BaseType.GetMethods()
                        where p.Name == fieldName 
                        select p).Count() > 0) {
                tReturn = (entity.GetType().BaseType.InvokeMember(fieldName,
                    BindingFlags.InvokeMethod,
                    null, entity, new object[] { context }));
            }

            return tReturn;
        }

        /// <summary>
        /// Compares each property value as text, treating null as "", and stops at the first
        /// difference, so a null and an empty string count as equal. Given emptyEntity, it compares
        /// against that template. Otherwise it checks only a Modified entry against its original
        /// values, so any other state returns false.
        /// </summary>
        public static bool EntityHasChanges(object entity, object emptyEntity, IDbContext dtContext) {
            var tEntry = dtContext.Entry(entity);
            var tEmptyEntry = default(DbEntityEntry);
            var tCurrentValue = "";
            var tHasChanges = false;

            if (emptyEntity != null) {
                //If we are in Add mode, compair the emptyEntity with the new Entity
                tEmptyEntry = dtContext.Entry(emptyEntity);

                foreach (var tCurrentValueName in tEntry.CurrentValues.PropertyNames) {
                    var tOrigValue = tEmptyEntry.CurrentValues.GetValue<object>(tCurrentValueName) == null ? "" : tEmptyEntry.CurrentValues.GetValue<object>(tCurrentValueName).ToString();
                    tCurrentValue = (tEntry.CurrentValues.GetValue<object>(tCurrentValueName) == null ? "" : tEntry.CurrentValues.GetValue<object>(tCurrentValueName).ToString());
                    if (tOrigValue != tCurrentValue) {
                        tHasChanges = true;
                        break;
                    }

                }

            } else {

                //Modified Values
                if (tEntry.State == EntityState.Modified) {
                    foreach (var tOrigValueName in tEntry.CurrentValues.PropertyNames) {
                        var tOrigValue = tEntry.OriginalValues.GetValue<object>(tOrigValueName) == null ? "" : tEntry.OriginalValues.GetValue<object>(tOrigValueName).ToString();
                        tCurrentValue = (tEntry.CurrentValues.GetValue<object>(tOrigValueName) == null ? "" : tEntry.CurrentValues.GetValue<object>(tOrigValueName).ToString());
                        if (tOrigValue != tCurrentValue) {
                            tHasChanges = true;
                            break;
                        }
                    }
                }

            }
            return tHasChanges;
        }

        public enum EntityFacets {Nullable, DefaultValue, MaxLength, Unicode, FixedLength, Precision, Scale }
        /// <summary>
        /// Reads one facet of a mapped property from the conceptual model, using the enum member's
        /// name as the facet name. The entity is matched by its base type's name. Returns null when
        /// the entity type, property or facet is absent.
        /// </summary>
        public static Object GetEntityFieldProperty(Type entityType, string fieldName, EntityFacets entityFacet, IDbContext context) {
            Object tReturn = null;
            //http://blogs.msdn.com/b/alexj/archive/2010/01/06/more-metadata-and-code-first-ctp4-walkthrough.aspx
            EntityType tEntityType = (EntityType)((IObjectContextAdapter)context).
                ObjectContext.MetadataWorkspace.GetItemCollection(DataSpace.CSpace).FirstOrDefault(
                g => g is EntityType && ((EntityType)g).Name == entityType.BaseType.Name);

            if (tEntityType != null && tEntityType.Properties.Contains(fieldName) &&
                tEntityType.Properties[fieldName].TypeUsage.Facets.Contains(entityFacet.ToString())) {

                tReturn =  tEntityType.Properties[fieldName].TypeUsage.Facets[entityFacet.ToString()].Value;
            }
            return tReturn;
        }

        /// <summary>
        /// Lists mapped property names, matching the entity type by either the base type's name or
        /// the type's own name. First throws when neither name matches.
        /// </summary>
        public static List<string> GetEntityFieldList(Type entityType, IDbContext context) {
            EntityType tEntityType = (EntityType)((IObjectContextAdapter)context).
                ObjectContext.MetadataWorkspace.GetItemCollection(DataSpace.CSpace).First(
                g => g is EntityType && (((EntityType)g).Name == entityType.BaseType.Name || 
                    ((EntityType)g).Name == entityType.Name));

            var tReturn = new List<string>();

            foreach (EdmProperty p in tEntityType.Properties) {
                tReturn.Add(p.Name);
            }

            return tReturn;
        }

        /// <summary>
        /// Keeps only items whose runtime type is exactly EntityType and returns their names.
        /// </summary>
        public static IEnumerable<string> GetEntityTypesInContext(IDbContext context) {
            return ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace.GetItemCollection(DataSpace.CSpace).
                Where(itemCollection => itemCollection.GetType() == typeof(EntityType))
                .Select(metaDataItem => (((EntityType)metaDataItem).Name));
        }

        /// <summary>
        /// Wraps the single field and value in a dictionary and hands it to the overload below.
        /// </summary>
        public static void SetEntityField(DbEntityEntry entry, string fieldName, object value, IDbContext context, bool SaveImmediately, bool AutoUpdateCreatedFields, bool AutoUpdateModifiedFields, bool ThrowExceptionOnFieldNotFound = false) 
        {
            SetEntityField(entry, new Dictionary<string, object>() { {fieldName, value} }, context, SaveImmediately, AutoUpdateCreatedFields, AutoUpdateModifiedFields, ThrowExceptionOnFieldNotFound);
        }

        /// <summary>
        /// For each key the entry tracks, it finds the property on the base type, or on the runtime
        /// type if the base lacks it. It converts the value's ToString() text to that property's
        /// type and writes the result to CurrentValues. For example, 42 for an Int32 field goes
        /// through "42" back to 42. Unknown keys are skipped unless ThrowExceptionOnFieldNotFound
        /// is set, and writes made before a throw stay in place.
        /// </summary>
        public static void SetEntityField(DbEntityEntry entry, Dictionary<string, object> fieldsValuesCollection, IDbContext context, bool SaveImmediately, bool AutoUpdateCreatedFields, bool AutoUpdateModifiedFields, bool ThrowExceptionOnFieldNotFound = false) {
            PropertyInfo entityFieldProperty = null;
            foreach (var fieldName in fieldsValuesCollection.Keys) {
                if (entry.CurrentValues.PropertyNames.Contains(fieldName)) {
                    entityFieldProperty = entry.Entity.GetType().BaseType.GetProperty(fieldName);
                    
                    // if the above fails, try the derived type.. some entities are probably not set up properly
                    if (entityFieldProperty == null) {
                        entityFieldProperty = entry.Entity.GetType().GetProperty(fieldName);
                    }

                    entry.CurrentValues[fieldName] = ParseString(entityFieldProperty.PropertyType, fieldsValuesCollection[fieldName].ToString());
                } else {
                    if (ThrowExceptionOnFieldNotFound) throw new EntityFieldNotFoundException(fieldName, entry.Entity);
                }
            }
            // Saves once, after every field is written, passing both auto-update flags to the
            // context's SaveChanges overload.
            if (SaveImmediately) {
                context.SaveChanges(AutoUpdateCreatedFields, AutoUpdateModifiedFields);
            }
        }

        /// <summary>
        /// Relies on the converter registered for the target type, so numbers, Guid, DateTime,
        /// enums and their nullable forms can be set from text.
        /// </summary>
        public static object ParseString(Type t, string value) {
            return TypeDescriptor.GetConverter(t).ConvertFromString(value);
        }

        /// <summary>
        /// Returns a dictionary of the primary key field(s) for an entity.
        /// </summary>
        public static Dictionary<string, Object> GetEntityKey(object entity, IDbContext context) {

            // GetObjectStateEntry needs the entity to be tracked by this context.
            ObjectContext objectContext = ((IObjectContextAdapter)context).ObjectContext;
            // Get the accesor to the Underlying ObjectStateManager
            ObjectStateManager objectStateManager = objectContext.ObjectStateManager;

            // Get the Object State Entry
            ObjectStateEntry objectStateEntry = objectStateManager.GetObjectStateEntry(entity);

            EntityKey entityKey;
            // An entry with no key values, as for a newly added entity, gets a key built from the
            // entity's current values within its entity set. Otherwise the tracked key is used.
            if (objectStateEntry.EntityKey.EntityKeyValues == null) {
                entityKey = objectContext.CreateEntityKey(objectStateEntry.EntitySet.Name, entity);
            } else {
                entityKey = objectStateEntry.EntityKey;
            }
            return entityKey.EntityKeyValues.ToDictionary(k => k.Key, v => v.Value);
        }

        /// <summary>
        /// Removes every node matched by the XPath whose text is empty or only whitespace, walking
        /// the list from the end.
        /// </summary>
        public static void CleanEmptyElements(XmlDocument ColectedItems, string XPath) {
            var tAllNupes = ColectedItems.SelectNodes(XPath);
            for (int i = tAllNupes.Count-1; i > -1; i--) {
                var tNupe = tAllNupes[i];
                if (tNupe.InnerText.Trim() == "") {
                    tNupe.ParentNode.RemoveChild(tNupe);
                }
            }
        }

        
        /// <summary>
        /// Creates all columns with Columns.Add(name), so they are string-typed, and duplicate
        /// names throw. Each item becomes one row whose id column holds EntityID as lower-case
        /// text. Each cell goes into the column named prefix + PivotName + suffix. With prefix "Q_"
        /// and names A and B, the columns are id, Q_A and Q_B. A PivotName not in the list throws,
        /// and missing cells stay DBNull.
        /// </summary>
        public static DataTable PivotData(string idCoulmnName, List<string> DataColumnNames, IEnumerable<PivotMe> Data, string columnPrefix = "", string columnSuffix = "") {
            var tPivotedData = new DataTable();

            //Columns
            tPivotedData.Columns.Add(idCoulmnName);
            foreach (string tColumnName in DataColumnNames) {
                tPivotedData.Columns.Add(string.Format("{0}{1}{2}", columnPrefix, tColumnName, columnSuffix));
            }

            //Pivot the Columns.
            foreach (var tPivotRow in Data) {
                var tRow = tPivotedData.NewRow();
                tRow[idCoulmnName] = tPivotRow.EntityID.ToString().ToLower();
                foreach (var tPivotCell in tPivotRow.Data) {
                    tRow[string.Format("{0}{1}{2}", columnPrefix, tPivotCell.PivotName, columnSuffix)] = tPivotCell.DataValue;
                }
                tPivotedData.Rows.Add(tRow);
            }

            return tPivotedData;
        }

        /// <summary>
        /// Takes the SQL that EF generates for reading the whole set and returns the text between
        /// "FROM " and " AS". With SQL Server this is the bracketed schema and table, such as
        /// [dbo].[Employees]. If the pattern is not found, it returns "".
        /// </summary>
        public static string GetTableName<TEntity>(IDbContext context) where TEntity : class {
            string sql = ((IObjectContextAdapter)context).ObjectContext.CreateObjectSet<TEntity>().ToTraceString();
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"FROM (?<table>.*) AS");
            System.Text.RegularExpressions.Match match = regex.Match(sql);
            return match.Groups["table"].Value;
        }

    }

    /// <summary>
    /// Raised by SetEntityField for unknown keys. The message names the entity's base type.
    /// </summary>
    public class EntityFieldNotFoundException : Exception
    {

        public EntityFieldNotFoundException(string EntityField, object Entity)
            : base(string.Format("Field: {0} not found on EntityType: {1}", EntityField, Entity.GetType().BaseType.Name))
        {

        }
    }
}
