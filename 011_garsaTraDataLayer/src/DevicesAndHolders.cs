/*
 * Fills typed device-holder activity tables from stored procedures for callers that show devices
 * with their holders. Each load method builds its own connection and adapter from the connection
 * string taken at construction, and the adapter opens and closes that connection during Fill. The
 * three loads share one pattern: on any error they log a warning, dispose the partly built table
 * and rethrow, and the finally block always disposes the adapter and connection. Dispose holds no
 * resources, so instances can be made freely.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Summary description for DevicesAndHolders.
    /// </summary>
    public class DevicesAndHolders : IDisposable
    {
        private string _Connection = "";
        /// <summary>
        /// Constructor
        /// </summary>
        public DevicesAndHolders()
            : base()
        {
            // The string is copied once here, so every load on this instance uses the same
            // connection string.
            _Connection = Connections.CurrentConnection;
        }

        /// <summary>
        /// Returns a new Data Table
        /// </summary>
        /// <returns>An empty device holder activity table.</returns>
        public static garsaTraDataSet.DeviceHolderActivityDataTable NewDataTable()
        {
            // Gives callers an empty table with the same schema as the loads, without touching the
            // database.
            return new garsaTraDataSet.DeviceHolderActivityDataTable();
        }

        /// <summary>
        /// Loads a dataset for the selected person
        /// </summary>
        /// <param name="LastNameFirst">Indicates if holder names are built last name first.</param>
        /// <param name="DeviceType">The type of device to load.</param>
        /// <returns>The devices and their holders.</returns>
        /// <exception cref="SqlException"></exception>
        public garsaTraDataSet.DeviceHolderActivityDataTable Load(bool LastNameFirst, string DeviceType)
        {
            garsaTraDataSet.DeviceHolderActivityDataTable table = new garsaTraDataSet.DeviceHolderActivityDataTable();
            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_DevicesAndHoldersGet", conn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                // Raises the timeout to 180 seconds for this procedure only; the other loads keep
                // the command's default timeout.
                da.SelectCommand.CommandTimeout = 180;
                da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                // The issue date is this machine's local clock at the moment of the call, so two
                // calls moments apart may return different rows.
                da.SelectCommand.Parameters.Add("@IssuedDate", SqlDbType.DateTime).Value = DateTime.Now;
                da.SelectCommand.Parameters.Add("@DeviceType", SqlDbType.NVarChar, 1).Value = DeviceType;

                da.Fill(table);
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                // Disposing before rethrowing means the caller never receives a partly filled
                // table.
                table.Dispose();
                throw;
            }
            finally
            {
                da.Dispose();
                conn.Dispose();
            }

            return table;
        }
        /// <summary>
        /// Loads a given holders' devices
        /// </summary>
        /// <param name="LastNameFirst">Indicates if holder names are built last name first.</param>
        /// <param name="Guid">This is the Holder GUID</param>
        /// <param name="Holder">Indicates if the GUID identifies a holder.</param>
        /// <returns>The devices and their holders.</returns>
        /// <exception cref="SqlException"></exception>
        public garsaTraDataSet.DeviceHolderActivityDataTable Load(bool LastNameFirst, Guid Guid, bool Holder)
        {
            garsaTraDataSet.DeviceHolderActivityDataTable table = new garsaTraDataSet.DeviceHolderActivityDataTable();
            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_DevicesAndHoldersGetByHolder", conn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                // Guid.ToString() gives the 36-character hyphenated form, which fits the
                // VarChar(36) parameter exactly.
                da.SelectCommand.Parameters.Add("@Guid", SqlDbType.VarChar, 36).Value = Guid.ToString();
                // Tells the procedure whether the GUID above identifies a holder, as described for
                // the Holder parameter.
                da.SelectCommand.Parameters.Add("@Holder", SqlDbType.Bit).Value = Holder;

                da.Fill(table);
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                table.Dispose();
                table = null;
                throw ex;
            }
            finally
            {
                da.Dispose();
                da = null;
                conn.Dispose();
                conn = null;
            }

            return table;
        }
        /// <summary>
        /// Loads rows from usp_DevicesNeverAssigned for one device type, passed as a
        /// single-character code; errors follow the same log, dispose and rethrow path as the other
        /// loads.
        /// </summary>
        public garsaTraDataSet.DeviceHolderActivityDataTable LoadNeverAssigned(string type)
        {
            garsaTraDataSet.DeviceHolderActivityDataTable table = new garsaTraDataSet.DeviceHolderActivityDataTable();
            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_DevicesNeverAssigned", conn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@DeviceType", SqlDbType.Char, 1).Value = type;

                da.Fill(table);
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                table.Dispose();
                table = null;
                throw ex;
            }
            finally
            {
                da.Dispose();
                da = null;
                conn.Dispose();
                conn = null;
            }

            return table;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
        }
    }
}
