/*
 * Loads the statistics table from the usp_StatsGet stored procedure into a typed table, using the
 * connection string captured by the constructor.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class Stats
    {

        #region Class Variables

        // database connection
        private string _Connection = string.Empty;

        #endregion

        #region Constructor

        public Stats()
        {
            _Connection = Connections.CurrentConnection;
        }

        #endregion

        #region CRUD

        /// <summary>
        /// load stats
        /// </summary>
        public garsaTraDataSet.StatsDataTable Load()
        {

            SqlConnection conn = new SqlConnection(this._Connection);
            SqlDataAdapter da = new SqlDataAdapter("usp_StatsGet", conn);

            garsaTraDataSet.StatsDataTable dt = new garsaTraDataSet.StatsDataTable();

            // A failure is only logged as a warning; the partly filled table is disposed and null
            // is returned instead of an exception, so callers must check for null.
            try
            {
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                dt.Dispose();
                dt = null;
            }
            finally
            {
                // Runs on success and failure alike, releasing the adapter and the connection.
                da.Dispose();
                da = null;
                conn.Dispose();
                conn = null;
            }

            return dt;
        }

        #endregion


    }
}
