/*
 * Keeps a list of sync log entries that mirrors the SQL CE table tb_SyncLog. The constructor opens
 * its own connection, drops rows older than 21 days, reads the rest into _items and sorts them. If
 * the load fails with one particular SqlCeException code, it creates the table and index and loads
 * again. Save writes one entry with an update-else-insert and then puts the same entry into
 * _items, so the list and the table stay in step. SyncCounts is a plain holder of counts for each
 * entity type, and each log item carries two of them.
 */
using System;
using System.Data.SqlServerCe;
using System.Text;
using System.Collections;
using garsaTra.CF.Data;
using garsaTra.CF.Util;

namespace RalsaTix.Net
{
	#region class SyncLog

	internal class SyncLog
	{
		#region Fields

		/// <summary>
		/// Set only by LoadSyncLog and changed by Save. If the constructor logs an exception
		/// instead of loading, it stays null.
		/// </summary>
		private ArrayList _items;

        #endregion Fields

        #region Constructor

        public SyncLog()
        {
            using (SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
            {
                conn.Open();

                try
                {
                    LoadSyncLog(conn);
                }
                catch (SqlCeException sqlCeEx)
                {
                    // Only this error code leads to creating the table and retrying. Any other
                    // SqlCeException is logged and swallowed, and an exception thrown during the
                    // retry passes up to the caller.
                    if (sqlCeEx.HResult == -2147217865)
                    {
                        CreateTable(conn);
                        LoadSyncLog(conn);
                    }
                    else
                    {
                        LogFile.Instance.AddException(sqlCeEx);
                    }
                }

                conn.Close();
            }
        }

		#endregion Constructor

		#region Methods

		#region GetItems
		public ArrayList GetItems()
		{
			return _items;
		}
		#endregion

		#region LoadSyncLog -- private

		private void LoadSyncLog(SqlCeConnection conn)
		{
			// Old rows are deleted on every load. The cutoff is the current local time minus 21
			// days, so rows dated strictly before that are removed.
			string sql = string.Format(
				"DELETE FROM tb_SyncLog WHERE CreatedDate < {0}",
				FormatSql.DateTimeToSql(DateTime.Now.Subtract(new TimeSpan(21, 0, 0, 0))));

			using (SqlCeCommand com = new SqlCeCommand(sql, conn))
			{
				com.ExecuteNonQuery();
			}

			using (SqlCeCommand com = new SqlCeCommand())
			{
				// TableDirect opens the table through the pk_SyncLog index without a SELECT, so
				// columns come back in the table's own order.
				com.CommandType = System.Data.CommandType.TableDirect;
				com.CommandText = "tb_SyncLog";
				com.IndexName = "pk_SyncLog";
				com.Connection = conn;
        
				// The list is created fresh here, so a retry after CreateTable does not add to a
				// partial earlier load.
				_items = new ArrayList(100);
  
				SqlCeDataReader reader = com.ExecuteReader();
				while (reader.Read())
				{
					SyncLogItem item = new SyncLogItem(new SyncCounts(), new SyncCounts());

					// Columns are read by position 0 to 6, so these positions must match the
					// column order the create-table SQL defines.
					item.Status = FormatSql.Int32FromSql(reader[0]);
					item.Guid = FormatSql.GuidFromSql(reader[1]);
					item.CreatedDate = FormatSql.DateTimeFromSql(reader[2]);
					item.CreatedByGuid = FormatSql.GuidFromSql(reader[3]);
					item.Action = FormatSql.Int32FromSql(reader[4]);
					item.ResultCode = FormatSql.Int32FromSql(reader[5]);
					item.CountsFromXml(FormatSql.StringFromSql(reader[6]));

					_items.Add(item);
				}
				reader.Close();

				// ArrayList.Sort orders the items by the IComparable that SyncLogItem implements.
				_items.Sort();
			}
		}
		#endregion

		#region CreateTable -- private

		private static void CreateTable(SqlCeConnection conn)
		{
            using (SqlCeCommand com = new SqlCeCommand())
            {
                com.Connection = conn;
                // Both statements run on the caller's open connection, with the table created
                // first and then its index.
                com.CommandText = Sql.SQL_SYNC_LOG_CREATE_TABLE;
                com.ExecuteNonQuery();

                com.CommandText = Sql.SQL_SYNC_LOG_CREATE_INDEX;
                com.ExecuteNonQuery();
            }
		}
		#endregion

		#region Save
		public void Save(SqlCeConnection conn, SyncLogItem item)
		{
			// With no connection given, Save opens its own, calls itself with it, and closes it
			// afterwards.
			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					Save(conn, item);
					conn.Close();
				}
			}
			else
			{
				// Values are formatted into the SQL text by the FormatSql helpers. The E1 to E6
				// columns are reset to NULL on every save.
				StringBuilder sbSql = new StringBuilder();

				sbSql.Append("UPDATE tb_SyncLog SET ");
				sbSql.Append(string.Format("Status = {0},", item.Status));
				sbSql.Append(string.Format("CreatedByGuid = {0},",
					FormatSql.GuidToSql(item.CreatedByGuid)));
				sbSql.Append(string.Format("CreatedDate = {0},",
					FormatSql.DateTimeToSql(item.CreatedDate)));
				sbSql.Append(string.Format("Action = {0},", item.Action));
				sbSql.Append(string.Format("ResultCode = {0},", item.ResultCode));
				sbSql.Append(string.Format("Counts = {0},",
					FormatSql.StringToSql(item.CountsToXml())));

				sbSql.Append("E1=NULL,E2=NULL,E3=NULL,E4=NULL,E5=NULL,E6=NULL");

				sbSql.Append(string.Format(" WHERE Guid = {0}",
					FormatSql.GuidToSql(item.Guid)));

                using (SqlCeCommand com = new SqlCeCommand(sbSql.ToString(), conn))
                {
                    // Zero affected rows means no row has this Guid yet, so a new row is inserted
                    // instead.
                    if (com.ExecuteNonQuery() == 0)
                    {
                        Insert(conn, item);
                    }
                }

				bool found = false;

				// Keeps _items in line with the table: the entry with the same Guid is replaced,
				// otherwise the item is appended. The list is not sorted again here.
				for (int i = 0; i < _items.Count; i++)
				{
					if (((SyncLogItem)_items[i]).Guid == item.Guid)
					{
						_items[i] = item;
						found = true;
						break;
					}
				}

				if (!found)
				{
					_items.Add(item);
				}
			}
		}
		#endregion

		#region Insert -- private

		private static void Insert(SqlCeConnection conn, SyncLogItem item)
		{
			StringBuilder sbSql = new StringBuilder();

			// The column list names CreatedByGuid before CreatedDate, and the values below follow
			// that same order.
			sbSql.Append("INSERT INTO tb_SyncLog(Status,Guid,CreatedByGuid");
			sbSql.Append(",CreatedDate,Action,ResultCode,Counts");
			sbSql.Append(",E1,E2,E3,E4,E5,E6) VALUES(");
			sbSql.Append(item.Status);
			sbSql.Append(",");
			sbSql.Append(FormatSql.GuidToSql(item.Guid));
			sbSql.Append(",");
			sbSql.Append(FormatSql.GuidToSql(item.CreatedByGuid));
			sbSql.Append(",");
			sbSql.Append(FormatSql.DateTimeToSql(item.CreatedDate));
			sbSql.Append(",");
			sbSql.Append(item.Action);
			sbSql.Append(",");
			sbSql.Append(item.ResultCode);
			sbSql.Append(",");
			sbSql.Append(FormatSql.StringToSql(item.CountsToXml()));
			sbSql.Append(",");
			sbSql.Append("NULL,NULL,NULL,NULL,NULL,NULL)");

            using (SqlCeCommand com = new SqlCeCommand(sbSql.ToString(), conn))
            {
                com.ExecuteNonQuery();
            }
		}
        #endregion
        #endregion
    }
    #endregion

    #region class SyncCounts

    /// <summary>
    /// LoadSyncLog creates each SyncLogItem with two new SyncCounts, whose counts all start at
    /// zero, before it reads the Counts column.
    /// </summary>
    public class SyncCounts
    {
        #region public

        public int Employee { get; set; }

        public int Jobsite { get; set; }

        public int Activity { get; set; }

        public int Equipment { get; set; }

        public int EmployeeGroup { get; set; }

        public int JobsiteGroup { get; set; }

        public int ActivityGroup { get; set; }

        public int KnownEvent { get; set; }

        public int Session { get; set; }

        public int RawEvent { get; set; }

        public int FieldNote { get; set; }

        public int JobClockAssignment { get; set; }

        public int KeytabAssignment { get; set; }

        #endregion public

        #region Constructors

        #region Constructor

        public SyncCounts()
        {
        }

        #endregion Constructor

        #endregion Constructors
    }
    #endregion
}
