/*
 * Loads the language table through usp_LanguagesGet, using the connection string captured when the
 * object is created.
 */
using System.Data;
using System.Data.SqlClient;

using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class Languages
    {
        public Languages()
            : base()
        {
            // Each Load opens a new connection from this string.
            _connection = Connections.CurrentConnection;
        }

        #region "Public methods"
        public garsaTraDataSet.LanguageDataTable Load()
        {
            return GetLanguages();
        }
        #endregion

        #region "Get methods"
        private garsaTraDataSet.LanguageDataTable GetLanguages()
        {
            garsaTraDataSet.LanguageDataTable myTable = new garsaTraDataSet.LanguageDataTable();

            try
            {

                using (SqlConnection Conn = new SqlConnection(_connection))
                {
                    using (SqlDataAdapter DA = new SqlDataAdapter("usp_LanguagesGet", Conn))
                    {
                        DA.SelectCommand.CommandType = CommandType.StoredProcedure;
                        // The timeout is raised to 180 seconds from the SqlCommand default of 30.
                        DA.SelectCommand.CommandTimeout = 180;

                        DA.Fill(myTable);
                    }
                }
            }
            catch (SqlException E)
            {
                // Only SqlException is handled: the partly filled table is disposed, the message
                // is logged and the same exception is rethrown. Other exception types leave
                // without logging or disposal.
                myTable.Dispose();
                myTable = null;
                Log.Error(E.Message);
                throw E;
            }

            return myTable;
        }
        #endregion

        #region "Private data"
        private string _connection = string.Empty;
        #endregion
    }
}
