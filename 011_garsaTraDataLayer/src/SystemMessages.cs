/*
 * Loads system messages from usp_SystemMessagesGet into a typed table, passing the number of
 * months to look back.
 */
using System.Data;
using System.Data.SqlClient;
using garsaTra.Common;

namespace garsaTra.DataLayer
{
    public class SystemMessages
    {

        #region Class Variables

        /// <summary>
        /// Set from Connections.CurrentConnection in the constructor and used by every Load.
        /// </summary>
        private string _connection = string.Empty;

        #endregion

        #region Constructor

        public SystemMessages()
        {
            _connection = Connections.CurrentConnection;
        }

        #endregion

        #region CRUD

        /// <summary>
        /// load a data table of system messages
        /// </summary>
        public garsaTraDataSet.SystemMessageDataTable Load(int lastXMonths)
        {

            garsaTraDataSet.SystemMessageDataTable dt = new garsaTraDataSet.SystemMessageDataTable();
            using (SqlConnection conn = new SqlConnection(_connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_SystemMessagesGet", conn))
                {
                    da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    // lastXMonths is passed through unchecked, so zero or negative values reach
                    // the procedure as they are.
                    da.SelectCommand.Parameters.Add("@LastXMonths", SqlDbType.Int).Value = lastXMonths;
                    // Fill opens and closes the connection itself; any SQL error propagates to the
                    // caller.
                    da.Fill(dt);
                }
            }
            return dt;


        }

        #endregion
    }
}
