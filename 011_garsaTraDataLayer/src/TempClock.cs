/*
 * Loads and deletes temp clock records through stored procedures. Load fills a typed table from
 * usp_TempClocksGet; Delete hands a table back to a data adapter whose only command is the delete
 * procedure, keyed by TempClockID. Both build and dispose their own connection and adapter on each
 * call.
 */
using System;
using System.Data;
using garsaTra.Common;
using System.Data.SqlClient;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class TempClock
    {

        #region Class Variables

        // database connection
        private string _Connection = string.Empty;

        #endregion

        #region Constructor

        public TempClock()
        {
            _Connection = Connections.CurrentConnection;
        }

        #endregion

        #region CRUD

        /// <summary>
        /// load temp clocks
        /// </summary>
        public garsaTraDataSet.TempClocksDataTable Load()
        {

            SqlConnection conn = new SqlConnection(this._Connection);
            SqlDataAdapter da = new SqlDataAdapter("usp_TempClocksGet", conn);

            garsaTraDataSet.TempClocksDataTable dt = new garsaTraDataSet.TempClocksDataTable();

            try
            {
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                // On failure the table is disposed, the message logged at information level and
                // the exception rethrown, so callers get an exception rather than null.
                da.Fill(dt);
            }
            catch (Exception ex)
            {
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
        /// delete a temp clock record
        /// </summary>
        public void Delete(garsaTraDataSet.TempClocksDataTable dt)
        {

            SqlConnection conn = new SqlConnection(this._Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.DeleteCommand = new SqlCommand("usp_TempClocksDelete", conn);
                da.DeleteCommand.CommandType = CommandType.StoredProcedure;
                // SourceColumn makes the adapter read TempClockID from each row it sends.
                da.DeleteCommand.Parameters.Add("@TempClockID", SqlDbType.BigInt).SourceColumn = "TempClockID";
                // Update sends rows in the Deleted state through this command; Added or Modified
                // rows would need insert or update commands this adapter lacks.
                da.Update(dt);

            }
            catch (DBConcurrencyException e)
            {
                // A delete reporting zero rows affected raises DBConcurrencyException; here it is
                // logged and swallowed, and the adapter stops at that row.
                Log.Warning(e.Message);
            }
            catch (Exception e)
            {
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
