/*
 * Converts between reader column values, .NET values and SQL literals, mapping sentinel values to
 * and from SQL NULL. DBNull reads back as null, -1, Guid.Empty or DateTime.MinValue. Those same
 * sentinels, plus null strings and NaN, are written as NULL.
 */
using System;
using System.Data.SqlServerCe;
using System.Globalization;

namespace garsaTra.CF.Data
{
	public static class FormatSql
	{
		public static String StringFromSql(Object value)
		{
			if (value == DBNull.Value)
			{
				return null;
			}

			// These casts unbox exactly, so the column type must match the method; for example, an
			// Int16 column read through Int32FromSql throws InvalidCastException.
			return (String)value;
		}

		public static Byte[] BytesFromSql(Object value)
		{
			if (value == DBNull.Value)
			{
				return null;
			}

			return (Byte[])value;
		}

		public static Int16 Int16FromSql(Object value)
		{
			if (value == DBNull.Value)
			{
				return -1;
			}

			return (Int16)value;
		}

		public static Int32 Int32FromSql(Object value)
		{
			if (value == DBNull.Value)
			{
				return -1;
			}

			return (Int32)value;
		}

		public static Int64 Int64FromSql(Object value)
		{
			if (value == DBNull.Value)
			{
				return -1;
			}

			return (Int64)value;
		}

		public static Double DoubleFromSql(Object value, Double defaultValue)
		{
			if (value == DBNull.Value)
			{
				return defaultValue;
			}

			return (Double)value;
		}

		public static Guid GuidFromSql(Object value)
		{
			if (value == DBNull.Value)
			{
				return Guid.Empty;
			}

			return (Guid)value;
		}

		public static DateTime DateTimeFromSql(Object value)
		{
			if (value == DBNull.Value)
			{
				return DateTime.MinValue;
			}

			return (DateTime)value;
		}

		public static String StringToSql(String value)
		{
			if (value == null)
			{
				return "NULL";
			}

			// Doubling single quotes keeps the value one literal: it's becomes 'it''s'.
			String s = value.Replace("'", "''");

			return "'" + s + "'";
		}

		public static String GuidToSql(Guid value)
		{
			if (value == Guid.Empty)
			{
				return "NULL";
			}

			return "'" + value.ToString() + "'";
		}

		public static String DateTimeToSql(DateTime dt)
		{
			if (dt == DateTime.MinValue)
			{
				return "NULL";
			}

			// Keeps whole seconds only; milliseconds and the DateTime Kind are dropped.
			return String.Format("'{0:D4}-{1:D2}-{2:D2}T{3:D2}:{4:D2}:{5:D2}'",
					 dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
		}

		public static String DoubleToSql(double value)
		{
			if (Double.IsNaN(value))
			{
				return "NULL";
			}

			// Invariant culture keeps a dot as the decimal separator, so 1.5 is written as 1.5 in
			// any locale.
			return String.Format(CultureInfo.InvariantCulture, "{0}", value);
		}


	}
}
