/*
 * Reads and changes event log entries through stored procedures, and each method opens and closes
 * its own connection from Connections.CurrentConnection. EventLog checks for important messages
 * and writes clearing, resolution and basic upsert changes. The three writers log and swallow any
 * exception, so callers get no sign of failure, while HasImportantMessages lets exceptions
 * propagate. EventLogs loads the entries that are still uncleared and marked important.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class EventLog
    {
        #region "Public methods"
        /// <summary>
        /// Checks to see if the current user has new messages 
        /// that need his attention.
        /// </summary>
        /// <returns>True if there are new important messages.</returns>
        public bool HasImportantMessages()
        {
            bool returnValue = false;
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlCommand command = new SqlCommand("usp_EventLogHasImportantMessage", conn))
                {
                    conn.Open();

                    command.CommandType = CommandType.StoredProcedure;

                    // ExecuteScalar returns the first column of the first row: null when there are
                    // no rows, and DBNull for a SQL NULL. Only a boxed int equal to 1 counts, so 0
                    // or 2 give false, and a non-int type throws InvalidCastException on the cast.
                    object instances = command.ExecuteScalar();
                    if (instances != null && instances != DBNull.Value && (int)instances == 1)
                    {
                        returnValue = true;
                    }
                }
            }
            return returnValue;
        }

        public void ChangeCleared(Guid eventGUID, bool cleared, Guid byGUID, Int16 deviceTypeID, string deviceName)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
                {
                    using (SqlCommand command = new SqlCommand("usp_EventLogUpdateCleared", conn))
                    {
                        conn.Open();

                        command.CommandType = CommandType.StoredProcedure;

                        command.Parameters.Add("@EventGUID", SqlDbType.UniqueIdentifier).Value = eventGUID;
                        command.Parameters.Add("@Cleared", SqlDbType.Bit).Value = cleared;
                        if (byGUID != Guid.Empty)
                        {
                            command.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).Value = byGUID;
                        }

                        command.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).Value = deviceTypeID;
                        command.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 255).Value = deviceName;

                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Has the same shape as ChangeCleared without the flag: it sends the event key, the
        /// optional byGUID and the device pair to usp_EventLogUpdateResolution, logging and
        /// swallowing any failure.
        /// </summary>
        public void ChangeResolution(Guid eventGUID, Guid byGUID, Int16 deviceTypeID, string deviceName)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
                {
                    using (SqlCommand command = new SqlCommand("usp_EventLogUpdateResolution", conn))
                    {
                        conn.Open();

                        command.CommandType = CommandType.StoredProcedure;

                        command.Parameters.Add("@EventGUID", SqlDbType.UniqueIdentifier).Value = eventGUID;

                        if (byGUID != Guid.Empty)
                        {
                            command.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).Value = byGUID;
                        }

                        command.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).Value = deviceTypeID;
                        command.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 255).Value = deviceName;
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Writes one event through usp_EventLogBasicUpsert with sizes of 250, 2000 and 500
        /// characters for title, description and resolutionURI. SqlClient cuts longer input strings
        /// to the parameter's Size.
        /// </summary>
        public void Upsert(Int16 eventType, Int16 eventLevel, string title, string description, string resolutionURI,
            Guid byGUID, Int16? deviceTypeID, string deviceName)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
                {
                    using (SqlCommand command = new SqlCommand("usp_EventLogBasicUpsert", conn))
                    {
                        conn.Open();

                        command.CommandType = CommandType.StoredProcedure;

                        command.Parameters.Add("@EventTypeID", SqlDbType.SmallInt).Value = eventType;
                        command.Parameters.Add("@EventLevelID", SqlDbType.SmallInt).Value = eventLevel;
                        command.Parameters.Add("@Title", SqlDbType.NVarChar, 250).Value = title;
                        command.Parameters.Add("@Description", SqlDbType.NVarChar, 2000).Value = description;
                        command.Parameters.Add("@ResolutionURI", SqlDbType.NVarChar, 500).Value = resolutionURI;
                        if (byGUID != Guid.Empty)
                        {
                            command.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).Value = byGUID;
                        }
                        
                        // A null deviceTypeID leaves the parameter's Value as null, which
                        // SqlClient treats as no value supplied rather than as SQL NULL.
                        command.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).Value = deviceTypeID;
                        command.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 255).Value = deviceName;
                        
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the stack trace is dropped, and the caller carries
                // on as if the write had succeeded.
                Log.Error(ex.Message);
            }
        }
        #endregion
    }
    /// <summary>
    /// Loads event rows with fixed filters, Cleared=0 and ImportantMessage=1, and no parameter lets
    /// a caller choose other entries.
    /// </summary>
    public class EventLogs
    {
        #region "Public methods"
        /// <summary>
        /// Gets all non-cleared event that have an important message.
        /// </summary>
        /// <returns>EvenLogDataTable</returns>
        public garsaTraDataSet.EventLogDataTable Load()
        {
            garsaTraDataSet.EventLogDataTable MyTable = new garsaTraDataSet.EventLogDataTable();


            using (SqlConnection Conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter DA = new SqlDataAdapter("usp_EventLogGet", Conn))
                {
                    DA.SelectCommand.CommandType = CommandType.StoredProcedure;

                    DA.SelectCommand.Parameters.Add("@Cleared", SqlDbType.Bit).Value = false;
                    DA.SelectCommand.Parameters.Add("@ImportantMessage", SqlDbType.Bit).Value = true;

                    // Fill opens and closes the connection itself, so no explicit Open is needed
                    // here.
                    DA.Fill(MyTable);
                }
            }
            return MyTable;
        }
        #endregion
    }
}
