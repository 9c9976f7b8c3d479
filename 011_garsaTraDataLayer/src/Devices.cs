using System;
using System.Data.SqlClient;
using System.Data;
using System.Xml;

namespace garsaTra.DataLayer
{
    public class Devices
    {
        private string _Connection = "";

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Devices()
        {
            _Connection = Connections.CurrentConnection;
            
        }

        /// <summary>
        /// Identifies device and people rows that conflict with information about when a person was last issued any device.
        /// </summary>
        /// <param name="lastNameFirst">Boolean indicates if we need to build the holder name last name first.</param>
        /// <param name="holderGUID">GUID that identifies a particular person.</param>
        /// <param name="issuedDate">The last issue date for a given person before the currently selected date and time for the activity.</param>
        /// <param name="deviceType">Single char indicating "R" for radio that provides the type of device to work with.</param>
        /// <param name="devices">XML document containing any number of radio rows with the GUID that identifies each of the devices</param>
        /// <returns>A DataTable that is filled with conflict data</returns>
        public garsaTraDataSet.DeviceDateConflictsDataTable GetConflicts(
                                bool lastNameFirst,
                                Guid holderGUID,
                                DateTime issuedDate,
                                string deviceType,
                                XmlDocument devices)
        {
            garsaTraDataSet.DeviceDateConflictsDataTable devicesTable = new garsaTraDataSet.DeviceDateConflictsDataTable();

            try
            {
                using (SqlConnection conn = new SqlConnection(_Connection))
                {
                    using (SqlDataAdapter da = new SqlDataAdapter("usp_DevicesGetDateConflicts", conn))
                    {
                        da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        // Conflict checks can take longer, so the timeout is 240 seconds.
                        da.SelectCommand.CommandTimeout = 240;
                        da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = lastNameFirst;
                        da.SelectCommand.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).Value = holderGUID.ToString();
                        da.SelectCommand.Parameters.Add("@DeviceType", SqlDbType.Char, 1).Value = deviceType;
                        da.SelectCommand.Parameters.Add("@IssuedDate", SqlDbType.DateTime).Value = issuedDate;
                        // The whole device document is passed as text through InnerXml, which
                        // excludes the document's own XML declaration.
                        da.SelectCommand.Parameters.Add("@XML", SqlDbType.Text).Value = devices.InnerXml;
                        da.Fill(devicesTable);
                    }
                }
            }
            catch (SqlException ex)
            {
                devicesTable.Dispose();
                devicesTable = null;
                garsaTra.Logging.Log.Error(ex.Message, null);
                throw ex;
            }


            return devicesTable;
        }

        /// <summary>
        /// Locates devices and people that conflict with an devices last issued date and updates any records that are in conflict.
        /// </summary>
        /// <param name="holderGUID">GUID that identifies a particular person.</param>
        /// <param name="issuedDate">The last issue date for a given person before the currently selected date and time for the activity.</param>
        /// <param name="deviceType">Single char indicating "R" for radio that provides the type of device to work with.</param>
        /// <param name="devices">XML document containing any number of radio rows with the GUID that identifies each of the devices</param>
        public void FixDateConflicts(
                                Guid holderGUID,
                                DateTime issuedDate,
                                string deviceType,
                                XmlDocument devices)
        {
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                // The connection must be open before BeginTransaction can be called.
                conn.Open();
                using (SqlTransaction trans = conn.BeginTransaction(IsolationLevel.Serializable))
                {
                using (SqlCommand cmd = new SqlCommand("usp_DevicesFixDateConflicts", conn, trans))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandTimeout = 240;
                    cmd.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).Value = holderGUID.ToString();
                    cmd.Parameters.Add("@DeviceType", SqlDbType.Char, 1).Value = deviceType;
                    cmd.Parameters.Add("@IssuedDate", SqlDbType.DateTime).Value = issuedDate;
                    cmd.Parameters.Add("@XML", SqlDbType.Text).Value = devices.InnerXml;
                    try
                    {
                        cmd.ExecuteNonQuery();
                        // Commit happens only after the procedure succeeds. If a non-SQL exception
                        // occurs, disposing the uncommitted transaction rolls it back.
                        trans.Commit();
                    }
                    catch (SqlException ex)
                    {
                        // Rolls back before rethrowing, so a failed fix leaves no partial updates.
                        trans.Rollback();
                        throw ex;
                    }
                }
                }
            }
        }

        /// <summary>
        /// Updates the last issued date on the given devices.
        /// </summary>
        /// <param name="issuedDate">The date to be compared and set if needed.</param>
        /// <param name="deviceType">Single char string indicating "R" for radio</param>
        /// <param name="devices">The XML document containing rows of radios.</param>
        /// <exception cref="SqlException"></exception>
        public void UpdateIssuedDate(
                                DateTime issuedDate,
                                string deviceType,
                                XmlDocument devices)
        {
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                conn.Open();
                using (SqlTransaction trans = conn.BeginTransaction(IsolationLevel.Serializable))
                {
                    using (SqlCommand cmd = new SqlCommand("usp_DevicesUpdateIssuedDate", conn, trans))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@DeviceType", SqlDbType.Char, 1).Value = deviceType;
                        cmd.Parameters.Add("@IssuedDate", SqlDbType.DateTime).Value = issuedDate;
                        cmd.Parameters.Add("@XML", SqlDbType.Text).Value = devices.InnerXml;
                        try
                        {
                            cmd.ExecuteNonQuery();
                            trans.Commit();
                        }
                        catch (SqlException ex)
                        {
                            // The log entry includes the date, the type and the full XML, so the
                            // failing input can be replayed. It is written before the rollback.
                            garsaTra.Logging.Log.Error(String.Format("Error: {0}\r\nusp_DeviceUpdateIssedDate" +
                                "\r\nIssuedDate: {1}\r\nDeviceType: {2}\r\nXML:\r\n{3}", ex.Message, issuedDate, deviceType, devices.InnerXml));
                            trans.Rollback();
                            throw ex;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines if a particular issue date is valid for a particular set of tags and their device type.
        /// </summary>
        /// <param name="issuedDate">The date to check for validation</param>
        /// <param name="deviceType">Single char string identifing the device type.  "R" for radio</param>
        /// <param name="devices">XML document containing the tag rows.</param>
        /// <returns>True or False based on if the issued date is valid</returns>
        public bool ValidIssuedDate(
                                DateTime issuedDate,
                                string deviceType,
                                XmlDocument devices)
        {
            bool isValid = false;

            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_DevicesValidIssuedDate", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@DeviceType", SqlDbType.Char, 1).Value = deviceType;
                    cmd.Parameters.Add("@IssuedDate", SqlDbType.DateTime).Value = issuedDate;
                    cmd.Parameters.Add("@XML", SqlDbType.Text).Value = devices.InnerXml;

                    // The connection is opened only after the parameters are set, which keeps it
                    // open for the shortest time.
                    conn.Open();
                    isValid = Convert.ToInt32(cmd.ExecuteScalar()) == 1;
                }
            }

            return isValid;
        }        
    }
}
