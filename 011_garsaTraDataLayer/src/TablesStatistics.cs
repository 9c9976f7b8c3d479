/*
 * Reports the current database's storage use from SQL Server's partition statistics view, with
 * sizes in megabytes. GetDatabaseSize sums reserved pages across the whole database and rethrows
 * failures. The Items property runs a per-table query on every read and logs failures without
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class TablesStatistics : IDisposable
    {
        /// <summary>
        /// Reserved pages are 8 KB each, so SUM * 8.0 / 1024 gives megabytes; 1280 pages give 10.0.
        /// Type='U' limits the join to user tables, and HAVING drops tables with no reserved space.
        /// </summary>
        private string _getTablesStatistics =
            String.Format(@"SELECT sys.objects.name TableName, SUM(reserved_page_count) * 8.0 / 1024 TableSize FROM sys.dm_db_partition_stats, sys.objects WHERE sys.dm_db_partition_stats.object_id = sys.objects.object_id AND Type='U' GROUP BY sys.objects.name HAVING SUM(reserved_page_count) * 8.0 / 1024 > 0");

        public TablesStatistics()
        {
        }

        /// <summary>
        /// The result is not cached: each read runs the query again and returns a new list.
        /// </summary>
        public List<TableStatistic> Items
        {
            get { return GetTablesStatistics(); }
        }

        public decimal GetDatabaseSize()
        {
            decimal retVal = 0m;
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(Connections.CurrentConnection))
            {

                // Uses the same megabyte formula as the per-table query, summed over all
                // partitions.
                var queryString = "SELECT SUM(reserved_page_count)*8.0/1024 FROM sys.dm_db_partition_stats";

                try
                {
                    conn.Open();
                    using (SqlCommand command = new SqlCommand(queryString, conn))
                    {
                        command.CommandType = System.Data.CommandType.Text;
                        decimal? value = (decimal?)command.ExecuteScalar();
                        // retVal starts at 0 and stays 0 unless the query yields a value.
                        if (value.HasValue)
                            retVal = value.Value;
                        
                }
                }
                catch (Exception ex)
            {
                Logging.Log.Error(ex.ToString());
                    throw;
                }
            }
            return retVal;

        }

        /// <summary>
        /// Errors are logged with only their message and are not rethrown, so a failed query gives
        /// the caller an empty list.
        /// </summary>
        private List<TableStatistic> GetTablesStatistics()
        {
            var dataTable = new System.Data.DataTable();
            var result = new List<TableStatistic>();

            try
            {
                using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(Connections.CurrentConnection))
                {
                    using (SqlDataAdapter adapter = new SqlDataAdapter(_getTablesStatistics, conn))
                    {
                        adapter.SelectCommand.CommandType = System.Data.CommandType.Text;

                        adapter.Fill(dataTable);
                        if (dataTable.Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow dr in dataTable.Rows)
                            {
                                // Size holds the megabyte figure as text, formatted by
                                // decimal.ToString in the current culture.
                                result.Add(new TableStatistic { Name = dr["TableName"].ToString(), Size = dr["TableSize"].ToString() });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log.Error(String.Format("GetTablesStatistics failed: {0}", ex.Message));
            }

            return result;
        }

        public void Dispose()
        {
        }
    }

    public class TableStatistic
    {
        public string Name { get; set; }
        public string Size { get; set; }
    }
}
