// Stand-in for Resco.Controls.AdvancedList rows (Resco MobileForms AdvancedList): a row holds the fields of one
// bound object (its public properties); setting a field writes it back to the object when the property is writable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Resco.Controls.AdvancedList
{
	public class Row
	{
		private readonly object _source;
		private readonly PropertyInfo[] _properties;
		private readonly string[] _fieldNames;
		private readonly object[] _values;
		private readonly bool[] _read;
		internal AdvancedList Owner;

		/// <summary>A row over the public properties of source; a field is read from it when first asked for.</summary>
		internal Row(object source)
		{
			_source = source;
			List<PropertyInfo> properties = new List<PropertyInfo>();
			if (source != null)
			{
				foreach (PropertyInfo property in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (property.CanRead && property.GetIndexParameters().Length == 0)
						properties.Add(property);
				}
			}
			_properties = properties.ToArray();
			_fieldNames = properties.ConvertAll(p => p.Name).ToArray();
			_values = new object[_properties.Length];
			_read = new bool[_properties.Length];
		}

		private object Value(int index)
		{
			if (!_read[index])
			{
				try
				{
					_values[index] = _properties[index].GetValue(_source, null);
				}
				catch (TargetInvocationException)
				{
					_values[index] = null;
				}
				_read[index] = true;
			}
			return _values[index];
		}

		public int FieldCount
		{
			get { return _fieldNames.Length; }
		}

		public string[] FieldNames
		{
			get { return _fieldNames; }
		}

		public int GetData(object[] values)
		{
			int count = Math.Min(values.Length, _values.Length);
			for (int i = 0; i < count; i++)
				values[i] = Value(i);
			return count;
		}

		internal object this[int index]
		{
			get { return Value(index); }
			set
			{
				_values[index] = value;
				_read[index] = true;
				PropertyInfo property = _properties[index];
				if (property.CanWrite)
					property.SetValue(_source, value is IConvertible && !property.PropertyType.IsInstanceOfType(value)
						? Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType) : value, null);
				if (Owner != null)
					Owner.Invalidate();
			}
		}

		public object this[string fieldName]
		{
			get
			{
				int index = Array.IndexOf(_fieldNames, fieldName);
				return index < 0 ? null : Value(index);
			}
			set
			{
				int index = Array.IndexOf(_fieldNames, fieldName);
				if (index < 0)
					throw new ArgumentException("No field " + fieldName, "fieldName");
				this[index] = value;
			}
		}
	}

	public class RowCollection : IEnumerable<Row>
	{
		private readonly List<Row> _rows = new List<Row>();
		private readonly AdvancedList _owner;

		internal RowCollection(AdvancedList owner)
		{
			_owner = owner;
		}

		public int Count
		{
			get { return _rows.Count; }
		}

		public Row this[int index]
		{
			get { return _rows[index]; }
		}

		internal void Add(Row row)
		{
			row.Owner = _owner;
			_rows.Add(row);
			_owner.OnRowsChanged();
		}

		public void Clear()
		{
			_rows.Clear();
			_owner.OnRowsChanged();
		}

		public IEnumerator<Row> GetEnumerator()
		{
			return _rows.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _rows.GetEnumerator();
		}
	}

	public class RowEnteredEventArgs : EventArgs
	{
	}

	public class CellEventArgs : EventArgs
	{
		public CellEventArgs(Row dataRow)
		{
			DataRow = dataRow;
		}

		public Row DataRow { get; private set; }
	}

	public delegate void RowEnteredEventHandler(object sender, RowEnteredEventArgs e);

	public delegate void CellEventHandler(object sender, CellEventArgs e);
}
