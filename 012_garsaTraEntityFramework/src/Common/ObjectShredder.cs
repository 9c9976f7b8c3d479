/*
 * Turns a sequence of objects into DataTable rows by reflection. The constructor caches T's public
 * fields and properties once; each Shred call then either uses one Value column for simple types,
 * or has ExtendTable find or add a column per member and record its ordinal, which ShredObject
 * uses to place each value. Rows go in through LoadDataRow between BeginLoadData and EndLoadData,
 * so constraint checks wait until the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace garsaTra.EntityFramework.Common
{
    /// <summary>
    /// Copies a sequence of objects into a DataTable: one column per public field and property (a scalar sequence
    /// gives one "Value" column), added to the table when it lacks them.
    /// </summary>
    public class ObjectShredder<T>
    {
        private readonly FieldInfo[] _fields;
        private readonly PropertyInfo[] _properties;
        /// <summary>
        /// Member name to column ordinal for the table in hand; refilled by ExtendTable on every
        /// non-scalar Shred, so ShredObject relies on it having run first.
        /// </summary>
        private readonly Dictionary<string, int> _ordinals = new Dictionary<string, int>();

        public ObjectShredder()
        {
            _fields = typeof(T).GetFields();
            _properties = typeof(T).GetProperties();
        }

        public DataTable Shred(IEnumerable<T> source, DataTable table, LoadOption? options)
        {
            if (table == null)
                table = new DataTable(typeof(T).Name);
            // Simple types such as int, string or Guid are stored whole in one column; other types
            // are taken apart member by member.
            bool scalar = typeof(T).IsPrimitive || typeof(T) == typeof(string) || typeof(T) == typeof(decimal)
                || typeof(T) == typeof(DateTime) || typeof(T) == typeof(Guid);
            if (scalar && !table.Columns.Contains("Value"))
                table.Columns.Add("Value", typeof(T));
            if (!scalar)
                ExtendTable(table);

            table.BeginLoadData();
            foreach (T item in source)
            {
                object[] values = scalar ? new object[] { item } : ShredObject(table, item);
                // With no LoadOption the row is loaded and accepted, so it arrives Unchanged; in a
                // table with a primary key a row with the same key is updated instead of added.
                if (options.HasValue)
                    table.LoadDataRow(values, options.Value);
                else
                    table.LoadDataRow(values, true);
            }
            table.EndLoadData();
            return table;
        }

        private void ExtendTable(DataTable table)
        {
            foreach (FieldInfo field in _fields)
                _ordinals[field.Name] = AddColumn(table, field.Name, field.FieldType);
            foreach (PropertyInfo property in _properties)
                if (property.GetIndexParameters().Length == 0)
                    _ordinals[property.Name] = AddColumn(table, property.Name, property.PropertyType);
        }

        private static int AddColumn(DataTable table, string name, Type type)
        {
            if (!table.Columns.Contains(name))
                table.Columns.Add(name, Nullable.GetUnderlyingType(type) ?? type);
            return table.Columns[name].Ordinal;
        }

        private object[] ShredObject(DataTable table, T item)
        {
            // Sized to the whole table, so columns no member maps to stay null and get their
            // default in LoadDataRow; null member values become DBNull.
            var values = new object[table.Columns.Count];
            foreach (FieldInfo field in _fields)
                values[_ordinals[field.Name]] = field.GetValue(item) ?? DBNull.Value;
            foreach (PropertyInfo property in _properties)
                if (property.GetIndexParameters().Length == 0)
                    values[_ordinals[property.Name]] = property.GetValue(item, null) ?? DBNull.Value;
            return values;
        }
    }
}
