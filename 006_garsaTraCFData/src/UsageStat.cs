/*
 * Buffers usage events in memory and folds them into the local SQL Server Compact table
 * tb_UsageStat, which can then be read back as XML or emptied. AddCount and AddInfo only append
 * entries to a shared list. Write opens one connection and routes each entry either to WriteCount,
 * which adds to an existing row or inserts one, or to WriteInfo, which inserts a row with count 1
 * only when the type/id pair is absent; it then clears the list. ToXml calls Write first so
 * pending entries are included. All callers share one list through Instance.
 */
using System.Text;
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using garsaTra.CF.Util;
namespace garsaTra.CF.Data
{
    /// <summary>
    /// Singleton class. Collects program usage statistics from anywhere it is invoked. Transfers the statistics
    /// to the server while synching. Clears the local statistics
    /// </summary>
    public class UsageStat
    {
        /// <summary>
        /// Read when entries are written, not when they are added, and built into each row's Type
        /// text, so its value at Write time decides which rows are matched.
        /// </summary>
        public string AppCode { get; set; }
        /// <summary>
        /// Entries not yet written to the database; Write empties it.
        /// </summary>
        List<UsagePair> _list;
        /// <summary>
        /// kinds of statistics recorded
        /// </summary>
        public enum Kind
        {
            /// <summary>
            /// For count entries the member name, via ToString, is stored as the ID column, so
            /// renaming a member starts a new row instead of adding to the old one.
            /// </summary>
            CountStartUp,
            CountClockMeIn,
            CountClockInFor,
            CountEmployeeAdded,
            CountJobsiteAdded,
            CountActivityAdded,
            GpsFixTime,
            ClockEvent,
            Location,
            EmployeeRecord,
            InsertActivity,
            Equipment,
        }

        /// <summary>
        /// One buffered entry; Count matters only when Id is null.
        /// </summary>
        private class UsagePair
        {
            public Kind Kind { get; set; }
            public int Count { get; set; }
            public string Id { get; set; }
        }

        /// <summary>
        /// The static constructor makes the runtime create the instance only on first access to
        /// Nested, so UsageStat is built the first time Instance is read.
        /// </summary>
        class Nested
        {
            static Nested() { }
            internal static readonly UsageStat instance = new UsageStat();
        }

        public static UsageStat Instance
        {
            get { return Nested.instance; }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain the object.
        /// </summary>
        UsageStat()
        {
            _list = new List<UsagePair>();
        }

        /// <summary>
        /// Adds to the supplied <c cref="Kind">Kind</c>, count
        /// </summary>
        /// <param name="kind"><c cref="Kind">Kind</c></param>
        /// <param name="count">Number of times</param>
        public void AddCount(Kind kind, int count)
        {
            // Each call adds a separate entry even for the same kind; two AddCount(CountStartUp,
            // 1) calls give two UPDATEs that each add 1, leaving the stored count 2 higher.
            UsagePair pair = new UsagePair();
            pair.Kind = kind;
            pair.Count = count;
            _list.Add(pair);
        }
        /// <summary>
        /// Adds to the supplied <c cref="Kind">Kind</c>, id
        /// </summary>
        /// <param name="kind"><c cref="Kind">Kind</c></param>
        /// <param name="id">Id to keep a count of</param>
        public void AddInfo(Kind kind, String id)
        {
            // A null id makes WriteAll treat this entry as a count entry with Count 0.
            UsagePair pair = new UsagePair();
            pair.Kind = kind;
            pair.Id = id;
            _list.Add(pair);
        }

        void WriteAll(SqlCeConnection conn)
        {
            // Entries are written in the order they were added.
            for (int i = 0; i < _list.Count; i++)
            {
                UsagePair pair = _list[i];
                if (pair.Id != null) WriteInfo(conn, pair.Kind, pair.Id);
                else WriteCount(conn, pair.Kind, pair.Count);
            }
        }
        /// <summary>
        /// Writes the local statistics to the local database.
        /// </summary>
        public void Write()
        {
            // An empty buffer returns before any connection is opened.
            if (_list.Count == 0) return;
            using (SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
            {
                conn.Open();
                bool retry = false;
                try
                {
                    WriteAll(conn);
                }
                catch (SqlCeException exe)
                {
                    // On this specific HResult the table is created through
                    // DataContext.CreateTable and the whole list is written once more; any other
                    // SqlCeException is only logged.
                    if (exe.HResult == (-2147217865))
                    {
                        DataContext.Instance.CreateTable("UsageStat", conn);
                        retry = true;
                    }
                    else LogFile.Instance.AddException(exe);
                }
                if (retry)
                {
                    try
                    {
                        WriteAll(conn);
                    }
                    catch (SqlCeException exe)
                    {
                        LogFile.Instance.AddException(exe);
                    }
                }
                conn.Close();
            }
            // Runs once the connection is closed, whether or not the writes succeeded, so entries
            // from a failed write are not kept for a later Write.
            _list.Clear();
        }

        void WriteCount(SqlCeConnection conn, Kind kind, int count)
        {
            // Count rows are keyed by Type "WM:<AppCode>: Stats" and ID set to the Kind name, for
            // example "CountStartUp".
            String code = String.Format("WM:{0}: Stats", AppCode);
            String id = kind.ToString();
            StringBuilder sb = new StringBuilder();
            sb.Append("UPDATE tb_UsageStat SET ");
            sb.Append(String.Format("ModifiedDate = {0},", FormatSql.DateTimeToSql(DateTime.UtcNow)));
            sb.Append(String.Format("[Count] = [Count] + {0}", count));
            sb.Append(" WHERE [Type] = @type AND [ID] = @id");
            using (SqlCeCommand cmd = new SqlCeCommand(sb.ToString(), conn))
            {
                cmd.Parameters.AddWithValue("@type", (object)code ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@id", (object)id ?? DBNull.Value);
                // ExecuteNonQuery returns rows affected; 0 means no row for this type/id exists
                // yet, so the same command, with @type and @id still bound, is reused for an
                // INSERT that starts the row at this count.
                int ret = cmd.ExecuteNonQuery();
                if (ret == 0)
                {
                    sb = new StringBuilder();
                    sb.Append("INSERT INTO tb_UsageStat ([Type],[ID],[Count],CreatedDate,ModifiedDate) VALUES (");
                    sb.Append("@type");
                    sb.Append(",");
                    sb.Append("@id");
                    sb.Append(",");
                    sb.Append(count);
                    sb.Append(",");
                    sb.Append(FormatSql.DateTimeToSql(DateTime.UtcNow));
                    sb.Append(",");
                    sb.Append(FormatSql.DateTimeToSql(DateTime.UtcNow));
                    sb.Append(")");
                    cmd.CommandText = sb.ToString();
                    cmd.ExecuteNonQuery();
                }
            }
        }

        void WriteInfo(SqlCeConnection conn, Kind kind, String id)
        {
            // Info rows use Type "WM:<AppCode>: Info" and the supplied id; kind takes no part in
            // the query, so the same id under two kinds maps to one row.
            String code = String.Format("WM:{0}: Info", AppCode);
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT COUNT(*) FROM tb_UsageStat WHERE");
            sb.Append(" [Type] = @type");
            sb.Append(" AND [ID] = @id");
            using (SqlCeCommand cmd = new SqlCeCommand(sb.ToString(), conn))
            {
                cmd.Parameters.AddWithValue("@type", (object)code ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@id", (object)id ?? DBNull.Value);
                // Info rows are inserted with Count 1 and never incremented here, so they record
                // that an id was seen, not how often.
                int i = (int)cmd.ExecuteScalar();
                if (i == 0)
                {
                    sb = new StringBuilder();
                    sb.Append("INSERT INTO tb_UsageStat ([Type], [ID], [Count], [CreatedDate], [ModifiedDate] ) VALUES ( ");
                    sb.Append("@type");
                    sb.Append(",");
                    sb.Append("@id");
                    sb.Append(",");
                    sb.Append(1);
                    sb.Append(",");
                    sb.Append(FormatSql.DateTimeToSql(DateTime.UtcNow));
                    sb.Append(",");
                    sb.Append(FormatSql.DateTimeToSql(DateTime.UtcNow));
                    sb.Append(")");
                    cmd.CommandText = sb.ToString();
                    cmd.ExecuteNonQuery();
                }
            }
        }
        /// <summary>
        /// Converts the Usage statistics to XML
        /// </summary>
        /// <returns>XMl version of the statistics</returns>
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                // Flushes the buffer first so the XML covers entries not yet stored.
                Write();
                using (SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    using (SqlCeCommand cmd = new SqlCeCommand("SELECT [Type],[ID],[Count] FROM tb_UsageStat", conn))
                    {
                        conn.Open();
                        SqlCeDataReader rdr = cmd.ExecuteReader();
                        while (rdr.Read())
                        {
                            String type = FormatSql.StringFromSql(rdr[0]);
                            String id = FormatSql.StringFromSql((rdr[1]));
                            int count = FormatSql.Int32FromSql((rdr[2]));
                            // Each table row becomes a usageStat element carrying count as an
                            // attribute and type and id as child elements.
                            sb.Append("<usageStat count=\"" + count + "\">");
                            sb.Append(String.Format("<type>{0}</type>", type));
                            sb.Append(String.Format("<id>{0}</id>", id));
                            sb.Append("</usageStat>");
                        }
                        rdr.Close();
                        conn.Close();
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any exception above is swallowed, so a failure part-way returns the rows already
            // read; with no rows at all the method returns null rather than an empty usageStats
            // element.
            if (sb.Length > 0) return String.Format("<usageStats schemaID=\"100\">{0}</usageStats>", sb);
            else return null;
        }
        /// <summary>
        /// Erase local statistics
        /// </summary>
        public static void EraseAll()
        {
            // Static and leaves the in-memory list untouched, so entries added since the last
            // Write remain and are written later.
            using (SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
            {
                conn.Open();
                try
                {
                    // Errors from the DELETE are ignored, while Open sits outside the try, so a
                    // failure to open the connection still propagates to the caller.
                    using (SqlCeCommand cmd = new SqlCeCommand("DELETE FROM tb_UsageStat", conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception) { }
                conn.Close();
            }
        }
    }
}
