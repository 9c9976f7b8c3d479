using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;


namespace garsaTra.DataLayer
{
    /// <summary>
    /// Data access for device holder activity records.
    /// </summary>
    public class DeviceHolderActivity
    {
        /// <summary>
        /// Filled from Connections.CurrentConnection at construction, so an instance keeps that
        /// connection string even if the current connection changes later.
        /// </summary>
        private string _Connection = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceHolderActivity"/> class.
        /// </summary>
        public DeviceHolderActivity()
        {
            _Connection = Connections.CurrentConnection;
        }

        /// <summary>
        /// Method to generate command for update
        /// </summary>
        /// <param name="conn">Connection object for command</param>
        /// <returns>Command object for updating DeviceHolderActivity</returns>
        public static SqlCommand UpsertCommand(SqlConnection conn)
        {
            SqlCommand cmd = new SqlCommand("usp_DeviceHolderActivityUpsert", conn);

            cmd.CommandType = CommandType.StoredProcedure;
            // VarChar 36 fits a Guid in its default hyphenated text form, for example 8-4-4-4-12
            // hex digits plus four hyphens, which is 36 characters.
            cmd.Parameters.Add("@DeviceHolderActivityGUID", SqlDbType.VarChar, 36).SourceColumn = "DeviceHolderActivityGUID";
            cmd.Parameters.Add("@DeviceGUID", SqlDbType.VarChar, 36).SourceColumn = "DeviceGUID";
            // This Add overload takes the source column as its fourth argument, so it maps the
            // column the same way as setting SourceColumn.
            cmd.Parameters.Add("@DeviceType", SqlDbType.NVarChar, 1, "DeviceType");
            cmd.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).SourceColumn = "HolderGUID";
            cmd.Parameters.Add("@HolderType", SqlDbType.NVarChar, 1, "HolderType");
            cmd.Parameters.Add("@ActivityGUID", SqlDbType.VarChar, 36).SourceColumn = "ActivityGUID";
            cmd.Parameters.Add("@IssuedDate", SqlDbType.DateTime).SourceColumn = "IssuedDate";
            cmd.Parameters.Add("@ReturnedDate", SqlDbType.DateTime).SourceColumn = "ReturnedDate";
            cmd.Parameters.Add("@ReturnCode", SqlDbType.NVarChar, 50, "ReturnCode");
            cmd.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";

            return cmd;
        }

        /// <summary>
        /// The commend for marking a record as returned
        /// </summary>
        /// <param name="conn">Connection object for command</param>
        /// <returns>Command object for marking a DeviceHolderActivity as returned</returns>
        public static SqlCommand MarkReturnedCommand(SqlConnection conn)
        {
            SqlCommand cmd = new SqlCommand("usp_DeviceHolderActivityMarkReturned", conn);

            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@DeviceHolderActivityGUID", SqlDbType.VarChar, 36).SourceColumn = "DeviceHolderActivityGUID";
            cmd.Parameters.Add("@ReturnedDate", SqlDbType.DateTime).SourceColumn = "ReturnedDate";
            cmd.Parameters.Add("@ReturnCode", SqlDbType.NVarChar, 50, "ReturnCode");

            return cmd;
        }

        /// <summary>
        /// Calls the usp_DeviceHolderActivityGetLastIssued stored procedure to get last time a given device was issued.
        /// </summary>
        /// <param name="conn">The SQLConnection object we will use.</param>
        /// <param name="LastNameFirst">Indicates if holders should be sorted by last name.</param>
        /// <param name="DeviceType">The type of device to get the last issued date for.</param>
        /// <param name="SerialNumber">The serial number of the device to get the issued date for.</param>
        /// <returns>The command object for the stored procedure.</returns>
        public static SqlCommand GetLastIssuedDateCommand(SqlConnection conn, bool LastNameFirst, string DeviceType, string SerialNumber)
        {
            SqlCommand cmd = new SqlCommand("usp_DeviceHolderActivityGetLastIssued", conn);

            //Set up command
            cmd.CommandType = CommandType.StoredProcedure;
            // The flag is sent as 1 or 0 to the Bit parameter.
            cmd.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = (LastNameFirst ? 1 : 0);
            cmd.Parameters.Add("@DeviceType", SqlDbType.NVarChar, 1).Value = DeviceType;
            cmd.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 100).Value = SerialNumber;

            return cmd;
        }

        /// <summary>
        /// Get the date for when given emergency device was issued or given empty datatable.
        /// </summary>
        /// <param name="LastNameFirst">Indicates if holders should be sorted by last name.</param>
        /// <param name="DeviceType">The type of device to get the last issued date for.</param>
        /// <param name="SerialNumber">The serial number of device to get the issued date for.</param>
        /// <returns>DataTable with DeviceHolderActivityID or empty DataTable.</returns>
        public static garsaTraDataSet.DeviceHolderActivityGetLastIssuedDataTable GetLastIssuedDate(bool LastNameFirst, string DeviceType, string SerialNumber)
        {
            garsaTraDataSet.DeviceHolderActivityGetLastIssuedDataTable dt = new garsaTraDataSet.DeviceHolderActivityGetLastIssuedDataTable();

            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlCommand cmd = GetLastIssuedDateCommand(conn, LastNameFirst, DeviceType, SerialNumber))
                {
                    using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    {
                        // SelectCommand is the same command built above, which already has this
                        // CommandType. Setting it again here has no effect.
                        da.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                        // Timeout is in seconds, so the query may run up to 3 minutes before a
                        // SqlException. Fill opens and closes the connection itself.
                        da.SelectCommand.CommandTimeout = 180;
                        da.Fill(dt);
                    }
                }
            }

            //return our datatable object
            return dt;
        }

        /// <summary>
        /// The primary update method that will assign devices to people
        /// </summary>
        /// <param name="drDHA">The device holder activity row to save.</param>
        public void Update(garsaTraDataSet.DeviceHolderActivityRow drDHA)
        {
            // Created before the try block so the finally block can always dispose it.
            SqlConnection sConn = new SqlConnection(_Connection);
            SqlCommand sUpdateCmd = null; ;

            try
            {
                // The command is built before Open, so if Open fails, the finally block still
                // disposes both the command and the connection.
                sUpdateCmd = DeviceHolderActivity.UpsertCommand(sConn);
                sConn.Open();

                sUpdateCmd.Parameters["@DeviceHolderActivityGUID"].Value = drDHA.DeviceHolderActivityGUID;                
                sUpdateCmd.Parameters["@DeviceGUID"].Value = drDHA.DeviceGUID;
                sUpdateCmd.Parameters["@DeviceType"].Value = drDHA.DeviceType;
                sUpdateCmd.Parameters["@HolderGUID"].Value = drDHA.HolderGUID;
                sUpdateCmd.Parameters["@HolderType"].Value = drDHA.HolderType;
                sUpdateCmd.Parameters["@ActivityGUID"].Value = drDHA.ActivityGUID;
                sUpdateCmd.Parameters["@IssuedDate"].Value = drDHA.IssuedDate;                
                // Read through the indexer rather than the typed property. A null ReturnedDate
                // then goes through as DBNull, while the typed accessor throws on a null column.
                sUpdateCmd.Parameters["@ReturnedDate"].Value = drDHA["ReturnedDate"];
                sUpdateCmd.Parameters["@ReturnCode"].Value = drDHA.ReturnCode;
                sUpdateCmd.Parameters["@Status"].Value = drDHA.Status;

                sUpdateCmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // The error is logged here and rethrown, so callers see the failure as well.
                Log.Error(ex.Message, null);
                throw ex;
            }
            finally
            {
                if (sUpdateCmd != null)
                {
                    sUpdateCmd.Dispose();
                    sUpdateCmd = null;
                }
                sConn.Dispose();
                sConn = null;
            }
        }

        /// <summary>
        /// This checks to see if a holder already has a device from the activity passed.
        /// </summary>
        /// <param name="HolderGUID">The holder to check.</param>
        /// <param name="DeviceGUID">The device to check.</param>
        /// <param name="ActivityGUID">The activity to check.</param>
        /// <param name="IssuedDate">The issued date to check.</param>
        /// <returns>True if the record already exists.</returns>
        public bool AlreadyExists(Guid HolderGUID, Guid DeviceGUID, Guid ActivityGUID, DateTime IssuedDate)
        {
            bool blnAlready = false;
            SqlConnection sConn = new SqlConnection(_Connection);
            SqlCommand sCommand = new SqlCommand("usp_DeviceHolderActivityAlreadyExists", sConn);

            try
            {
                sConn.Open();
                
                sCommand.CommandType = CommandType.StoredProcedure;

                sCommand.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).Value = HolderGUID.ToString();
                sCommand.Parameters.Add("@DeviceGUID", SqlDbType.VarChar, 36).Value = DeviceGUID.ToString();
                sCommand.Parameters.Add("@ActivityGUID", SqlDbType.VarChar, 36).Value = ActivityGUID.ToString();
                sCommand.Parameters.Add("@IssuedDate", SqlDbType.DateTime).Value = IssuedDate;

                // Only a scalar of exactly 1 counts as existing. A null result converts to 0, and
                // any other count such as 2 also gives false.
                blnAlready = Convert.ToInt32(sCommand.ExecuteScalar()) == 1 ? true : false;
            }
            catch (Exception ex)
            {
                // Unlike Update, this path logs at information level before rethrowing.
                Log.Information(ex.Message);
                throw ex;
            }
            finally
            {
                sCommand.Dispose();
                sCommand = null;
                sConn.Dispose();
                sConn = null;
            }

            return blnAlready;
        }
    }
}
