using System;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Base of the hand-written typed tables (their designer code is missing): the columns are the
    /// row class's own properties, in declaration order, so AddRow takes values in that order.
    /// </summary>
    public abstract class TypedTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        protected TypedTable(string tableName, params string[] primaryKey)
        {
            TableName = tableName;
            foreach (PropertyInfo property in typeof(TRow).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                Columns.Add(property.Name, property.PropertyType);
            }
            if (primaryKey.Length > 0)
            {
                PrimaryKey = Array.ConvertAll(primaryKey, name => Columns[name]);
            }
        }

        public int Count => Rows.Count;

        public TRow this[int index] => (TRow)Rows[index];

        protected TRow AddRow(params object[] values)
        {
            TRow row = (TRow)NewRow();
            row.ItemArray = Array.ConvertAll(values, value => value ?? DBNull.Value);
            Rows.Add(row);
            return row;
        }

        protected TRow FindRow(params object[] keys) => (TRow)Rows.Find(keys);

        protected override Type GetRowType() => typeof(TRow);

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder) =>
            (DataRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { builder }, null);

        protected override DataTable CreateInstance() => (DataTable)Activator.CreateInstance(GetType());
    }

    /// <summary>
    /// Base of the hand-written typed rows: a DBNull value read through a typed property throws
    /// StrongTypingException, as generated rows do.
    /// </summary>
    public abstract class TypedRow : DataRow
    {
        protected TypedRow(DataRowBuilder builder) : base(builder) { }

        protected T Get<T>([CallerMemberName] string column = null)
        {
            object value = this[column];
            if (value == DBNull.Value)
            {
                throw new StrongTypingException($"The value for column '{column}' in table '{Table.TableName}' is DBNull.", null);
            }
            return (T)value;
        }

        protected void Set(object value, [CallerMemberName] string column = null) => this[column] = value ?? DBNull.Value;

        protected void SetNull(string column) => this[column] = DBNull.Value;
    }
}
