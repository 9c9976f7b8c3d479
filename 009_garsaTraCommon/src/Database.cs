using System;
using System.Linq;
using System.Data;

namespace garsaTra.Common
{
    /// <summary>
    /// Maps DBNull to a sentinel .NET value and back. The sentinels are DateTime with 0 ticks,
    /// decimal -1, an empty string and Guid.Empty.
    /// </summary>
    public class Database
    {

        /// <summary>
        ///  Copy Values from database Row to Original Data Row.
        /// </summary>
        public static void UpdateOriginalDataRow(DataRow original, DataRow updated)
        {
            foreach (DataColumn dc in original.Table.Columns)
            {
                // Columns present only in original keep their values; columns present only in
                // updated are ignored.
                if (updated.Table.Columns.Contains(dc.ColumnName))
                {
                    original[dc.ColumnName] = updated[dc.ColumnName];
                }
            }
        }

        #region Conversions to and from datebase
        /// <summary>
		/// Convert database value to .net datetime.
		/// </summary>
		public static DateTime DBToDateTime(object dt)
		{	
			DateTime d;
			if (dt == System.DBNull.Value)
			{
				// Ticks 0 equals DateTime.MinValue, which DateTimeToDB turns back into DBNull.
				d = new DateTime(0);
			}
			else
			{
				d = Convert.ToDateTime(dt);
			}

			return d;			
		}

		/// <summary>
		/// Convert .net datetime to database value.
		/// </summary>
		public static object DateTimeToDB(DateTime dt)
		{
            object d = System.DBNull.Value;

            if (dt.Ticks != 0)
            {
                d = dt;
            }

            return d;		
		}
		

		/// <summary>
		/// Convert database value to .net decimal.
		/// </summary>
		public static decimal DBToDecimal(object dec)
		{
			// -1 stands for DBNull, so a stored -1 cannot be told apart from a null. DecimalToDB
			// writes it back as DBNull.
			decimal d = -1;
			if (dec != System.DBNull.Value)
			{
				d = Convert.ToDecimal(dec);
			}
			return d;
		}

		/// <summary>
		/// Convert .net decimal to database value.
		/// </summary>
		public static object DecimalToDB(decimal dec)
		{
			object d = System.DBNull.Value;
            if (dec != -1)
            {
                d = dec;
            }
			return d;
		}

        /// <summary>
        /// Convert database value to .net string.
        /// </summary>
        public static string DBToString(object str)
        {
            string s = String.Empty;
            if (str != System.DBNull.Value)
            {
                s = Convert.ToString(str);
            }
            return s;
        }

        /// <summary>
        /// Convert .net String to database value.
        /// </summary>
        public static object StringToDB(string str)
        {
            object s = System.DBNull.Value;
            // Whitespace-only text becomes DBNull, while other text is stored untrimmed. A null
            // argument throws.
            if (str.Trim().Length > 0)
            {
                s = str;
            }
            return s;
        }

        /// <summary>
        /// Convert database value to .net GUID.
        /// </summary>
        public static Guid DBToGUID(object guid)
        {
            Guid g = Guid.Empty;
            if (guid != System.DBNull.Value)
            {
                // Going through ToString accepts both Guid and string column values.
                g = new Guid(guid.ToString());
            }
            return g;
        }

        /// <summary>
        /// Convert .net GUID to database value.
        /// </summary>
        public static object GUIDToDB(Guid guid)
        {
            object g = System.DBNull.Value;
            if (guid != Guid.Empty)
            {
                g = guid;
            }
            return g;
        }

        /// <summary>
        /// Convert database value to .net Boolean value.
        /// </summary>
        public static bool DBToBoolean(object bit)
        {
            bool b = false;

            // This is the only reader that also treats null as false.
            if (bit != System.DBNull.Value && bit != null)
            {
                b = Convert.ToBoolean(bit);
            }

            return b;
        }

        
        /// <summary>
        /// Convert database value to .net long value
        /// </summary>
        public static long DBToLong(object lng)
        {
            long x = 0;

            if (lng != System.DBNull.Value)
            {
                x = Convert.ToInt64(lng);
            }

            return x;
        }


        /// <summary>
        /// Convert database value to .net short value
        /// </summary>
        public static short DBToShort(object shrt)
        {
            short s = 0;

            if (shrt != System.DBNull.Value)
            {
                s = Convert.ToInt16(shrt);
            }

            return s;
        }


        #endregion

        public static bool ApplicationVersionNewer(string dbVersion, string appVersion)
        {            
            string[] dsAppVersion = appVersion.Split('.');
            string[] dbAppVersion = dbVersion.Split('.');

            bool newer = false;

            if (dsAppVersion.Length > 2 && dbAppVersion.Length > 2)
            {
                int[] intApp = { Convert.ToInt32(dsAppVersion[0]), Convert.ToInt32(dsAppVersion[1]), Convert.ToInt32(dsAppVersion[2]) };
                int[] intDb = { Convert.ToInt32(dbAppVersion[0]), Convert.ToInt32(dbAppVersion[1]), Convert.ToInt32(dbAppVersion[2]) };

                if ((intApp[0] > intDb[0]) || 
                    ((intApp[0] == intDb[0]) && (intApp[1] > intDb[1])) ||
                    ((intApp[0] == intDb[0]) && (intApp[1] == intDb[1]) && (intApp[2] > intDb[2])))
                {
                    newer = true;
                }
            }

            return newer;
        }
    }
}
