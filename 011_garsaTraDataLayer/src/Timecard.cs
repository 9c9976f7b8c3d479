/*
 * Loads one employee's time card for a date range from usp_TimeCardView into a typed table, with a
 * 180-second timeout; any failure is logged as an error and rethrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class TimeCard
    {

        #region Class Variables


            // database connection
            private string _Connection = string.Empty;

        #endregion
        #region Constructor

        public TimeCard()
        {
            _Connection = Connections.CurrentConnection;
        }

        #endregion

        #region CRUD

        /// <summary>
        /// load the original time card
        /// </summary>
        public garsaTraDataSet.TimeCardDataTable Load(Guid EmployeeGUID, DateTime StartDate, DateTime StopDate)
        {

            garsaTraDataSet.TimeCardDataTable dt = new garsaTraDataSet.TimeCardDataTable();

            // Connection and adapter are created outside the try so the finally block can dispose
            // both; Fill opens and closes the connection itself.
            SqlConnection conn = new SqlConnection(this._Connection);
            SqlDataAdapter da = new SqlDataAdapter("usp_TimeCardView", conn);

            try
            {
                
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.CommandTimeout = 180;
                // Sent as the 36-character hyphenated GUID string, while StartDate and StopDate go
                // as DateTime.
                da.SelectCommand.Parameters.Add("@EmployeeGUID", SqlDbType.VarChar, 36).Value = EmployeeGUID.ToString();
                da.SelectCommand.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = StartDate;
                da.SelectCommand.Parameters.Add("@StopDate", SqlDbType.DateTime).Value = StopDate;
                da.Fill(dt);

            }
            catch (Exception x)
            {
                // The table is disposed and set to null before rethrowing, so no partly filled
                // table leaves this method.
                dt.Dispose();
                dt = null;
                Log.Error(x.Message);
                throw x;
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

        #endregion


    }
}
