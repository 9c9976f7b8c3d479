/*
 * Loads and deletes temp keytab records through stored procedures in the same way as the temp
 * clocks. Load fills a typed table from usp_TempKeytabsGet; Delete pushes a table's deleted rows
 * to usp_TempKeytabsDelete, keyed by TempKeytabID. Each call creates and disposes its own
 * connection and adapter.
 */
using System;
using System.Data;
using garsaTra.Common;
using System.Data.SqlClient;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class TempKeytab
    {

        #region Class Variables

        // database connection
        private string _Connection = string.Empty;

        #endregion

        #region Constructor

        public TempKeytab()
        {
            _Connection = Connections.CurrentConnection;
        }

        #endregion

        #region CRUD

        /// <summary>
        /// load Temp Keytabs
        /// </summary>
        public garsaTraDataSet.TempKeytabsDataTable Load()
        {

            SqlConnection conn = new SqlConnection(this._Connection);
            SqlDataAdapter da = new SqlDataAdapter("usp_TempKeytabsGet", conn);

            garsaTraDataSet.TempKeytabsDataTable dt = new garsaTraDataSet.TempKeytabsDataTable();

            try
            {
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                // Errors are logged at information level, the table disposed and the exception
                // rethrown; null is never returned.
                Log.Information(ex.Message);
                dt.Dispose();
                dt = null;
                throw ex;
            }
            finally
            {
                da.Dispose();
                da = null;
                conn.Dispose();
                conn = null;
            }

            return dt;
        }

        /// <summary>
        /// delete a temp key record
        /// </summary>
        public void Delete(garsaTraDataSet.TempKeytabsDataTable dt)
        {

            SqlConnection conn = new SqlConnection(this._Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.DeleteCommand = new SqlCommand("usp_TempKeytabsDelete", conn);
                da.DeleteCommand.CommandType = CommandType.StoredProcedure;
                // BigInt parameter filled from each row's TempKeytabID column when the adapter
                // runs the delete.
                da.DeleteCommand.Parameters.Add("@TempKeytabID", SqlDbType.BigInt).SourceColumn = "TempKeytabID";
                // Only rows marked Deleted go through this command; other row states would need
                // commands this adapter lacks.
                da.Update(dt);

            }
            catch (Exception e)
            {
                // Unlike the temp clock delete, concurrency exceptions are not singled out: a
                // zero-row delete is logged and rethrown like any other error.
                Log.Information(e.Message);
                throw e;
            }
            finally
            {
                da.Dispose();
                da = null;
                conn.Dispose();
                conn = null;
            }

        }

        #endregion

    }
}
