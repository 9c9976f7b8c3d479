/*
 * Reads and saves the contact entries of one holder through stored procedures, with the typed
 * ContactInfoDataTable as the unit passed in and out. Load fills a new table from
 * usp_ContactInfoGet by holder type and GUID. Update takes a changed table back and lets the
 * adapter send each row to the insert, update or delete procedure according to its row state. Each
 * call builds and disposes its own connection and adapter, so an instance holds only the
 * connection string read at construction.
 */
using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Summary description for ContactInformation.
/// </summary>
namespace garsaTra.DataLayer
{
    public class ContactInformation : IDisposable
    {
        #region Declarations
        string _Connection = "";
        #endregion

        #region Constructor
        public ContactInformation()
        {
            // Read once per instance; a later change to the current connection is not seen here.
            _Connection = Connections.CurrentConnection;
        }
        #endregion

        #region Static Methods

        public static garsaTraDataSet.ContactInfoDataTable NewDataTable()
        {
            return new garsaTraDataSet.ContactInfoDataTable();
        }

        #endregion

        #region Public Methods

        public garsaTraDataSet.ContactInfoDataTable  Load(string Type, Guid HolderGUID)
        {
            // Declare variables
            garsaTraDataSet.ContactInfoDataTable _ContactInfo = new garsaTraDataSet.ContactInfoDataTable();

            SqlConnection _SQLConnection = new SqlConnection(_Connection);
            SqlDataAdapter _SQLDataAdapter = new SqlDataAdapter();

            // Build SQL Adapter
            try
            {
                // No explicit Open is needed: Fill opens the closed connection for the query and
                // closes it again.
                _SQLDataAdapter.SelectCommand = new SqlCommand("usp_ContactInfoGet", _SQLConnection);
                _SQLDataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                // With a size of 1, a longer type string is cut to its first character before it
                // is sent.
                _SQLDataAdapter.SelectCommand.Parameters.Add("@HolderType", SqlDbType.NVarChar, 1).Value = Type;
                _SQLDataAdapter.SelectCommand.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).Value = HolderGUID.ToString();

                _SQLDataAdapter.Fill(_ContactInfo);

            }
            catch (Exception Ex)
            {
                // The error is logged and rethrown, so the caller never gets a partly filled
                // table.
                garsaTra.Logging.Log.Warning(Ex.Message);
                throw Ex;
            }
            finally
            {
                // Runs on success and failure alike, releasing the adapter and the connection.
                _SQLDataAdapter.Dispose();
                _SQLDataAdapter = null;

                _SQLConnection.Dispose();
                _SQLConnection = null;
            }


            return _ContactInfo;

        }

        /// <summary>
        /// Each row is sent according to its state: Added rows go to usp_ContactInfoInsert,
        /// Modified rows to usp_ContactInfoUpdate and Deleted rows to usp_ContactInfoDelete, while
        /// Unchanged rows are not sent. For example, one new, one edited and one deleted row make
        /// three procedure calls. No transaction wraps them, so rows saved before a failing row
        /// stay saved.
        /// </summary>
        public void Update(garsaTraDataSet.ContactInfoDataTable ContactInfo)
        {

            SqlConnection _SQLConnection = new SqlConnection(_Connection);
            SqlDataAdapter _SQLDataAdapter = new SqlDataAdapter();

            try
            {
                _SQLDataAdapter.InsertCommand = new SqlCommand("usp_ContactInfoInsert", _SQLConnection);
                _SQLDataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
                // SourceColumn makes the adapter copy that column from each row into the parameter
                // before every call.
                _SQLDataAdapter.InsertCommand.Parameters.Add("@ContactInfoGUID", SqlDbType.VarChar, 36).SourceColumn = "ContactInfoGUID";
                _SQLDataAdapter.InsertCommand.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).SourceColumn = "HolderGUID";
                _SQLDataAdapter.InsertCommand.Parameters.Add("@HolderType", SqlDbType.NVarChar, 1, "HolderType");
                _SQLDataAdapter.InsertCommand.Parameters.Add("@ContactInfoTypeID", SqlDbType.SmallInt).SourceColumn = "ContactInfoTypeID";
                _SQLDataAdapter.InsertCommand.Parameters.Add("@Data", SqlDbType.NVarChar, 100, "Data");
                _SQLDataAdapter.InsertCommand.Parameters.Add("@AltData", SqlDbType.NVarChar, 100, "AltData");

                _SQLDataAdapter.UpdateCommand = new SqlCommand("usp_ContactInfoUpdate", _SQLConnection);
                _SQLDataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
                _SQLDataAdapter.UpdateCommand.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).SourceColumn = "HolderGUID";
                _SQLDataAdapter.UpdateCommand.Parameters.Add("@HolderType", SqlDbType.NVarChar, 1, "HolderType");
                _SQLDataAdapter.UpdateCommand.Parameters.Add("@ContactInfoTypeID", SqlDbType.SmallInt).SourceColumn = "ContactInfoTypeID";
                _SQLDataAdapter.UpdateCommand.Parameters.Add("@Data", SqlDbType.NVarChar, 100, "Data");
                _SQLDataAdapter.UpdateCommand.Parameters.Add("@AltData", SqlDbType.NVarChar, 100, "AltData");
                // The order differs from the insert command; parameters of a stored procedure are
                // matched by name, so order does not matter.
                _SQLDataAdapter.UpdateCommand.Parameters.Add("@ContactInfoGUID", SqlDbType.VarChar, 36).SourceColumn = "ContactInfoGUID";

                _SQLDataAdapter.DeleteCommand = new SqlCommand("usp_ContactInfoDelete", _SQLConnection);
                _SQLDataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
                // A delete needs only the row key.
                _SQLDataAdapter.DeleteCommand.Parameters.Add("@ContactInfoGUID", SqlDbType.VarChar, 36).SourceColumn = "ContactInfoGUID";

                // Like Fill, Update opens and closes the connection itself.
                _SQLDataAdapter.Update(ContactInfo);

            }
            catch (Exception Ex)
            {
                garsaTra.Logging.Log.Warning(Ex.Message);
                throw Ex;
            }
            finally
            {
                _SQLDataAdapter.Dispose();
                _SQLDataAdapter = null;

                _SQLConnection.Dispose();
                _SQLConnection = null;
            }

        }
        #endregion

        #region IDispose Interface

        public void Dispose()
        {
        }
        #endregion
    }
}
