/*
 * Loads the activities assigned to one holder through usp_ActivitiesAssignedGet into a new typed
 * table. Any failure disposes the table, is logged and is rethrown. The holder GUID is sent as its
 * 36-character string form.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class ActivitiesAssigned : System.IDisposable
    {

        /// <summary>
        /// Set from Connections.CurrentConnection once, in the constructor.
        /// </summary>
        private string _Connection = "";

        public ActivitiesAssigned()
        {
            _Connection = Connections.CurrentConnection;
        }

        public garsaTraDataSet.ActivitiesAssignedDataTable Load(Guid HolderGUID)
        {
            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter adapter = null;
            garsaTraDataSet.ActivitiesAssignedDataTable dt = new garsaTraDataSet.ActivitiesAssignedDataTable();

            try
            {
                adapter = new SqlDataAdapter("usp_ActivitiesAssignedGet", conn);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                adapter.SelectCommand.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).Value = HolderGUID.ToString();

                adapter.Fill(dt);
            }
            catch (System.Exception ex)
            {
                // The partly filled table is dropped so that a failed load never returns data.
                dt.Dispose();
                dt = null;
                Log.Warning(ex.Message);
                throw ex;
            }
            finally
            {
                // The adapter is null if its constructor threw, so it is checked before being
                // disposed.
                if (adapter != null)
                {
                    adapter.Dispose();
                    adapter = null;
                }
                conn.Dispose();
                conn = null;
            }

            return dt;
        }


        #region IDisposable Members

        /// <summary>
        /// Holds no resources; Load disposes its own connection and adapter.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
