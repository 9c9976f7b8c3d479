/*
 * Loads raw event rows from usp_CollectionDetailsRawEvents into a typed table, optionally limited
 * to a number of days and with a name-order flag. The one-argument Load passes null days through
 * the two-argument Load to GetRawEvents. GetRawEvents builds, fills and disposes its own
 * connection and adapter on each call.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class CollectionDetailsRawEvents
        : IDisposable
    {
        #region Constructor
        private string _connection = string.Empty;

        public CollectionDetailsRawEvents()
        {
            _connection = Connections.CurrentConnection;
        }
        #endregion

        #region ReturnDataSets
        public static garsaTraDataSet.CollectionDetailsRawEventsDataTable NewDataTable()
        {
            return new garsaTraDataSet.CollectionDetailsRawEventsDataTable();
        }

        public garsaTraDataSet.CollectionDetailsRawEventsDataTable Load(bool LastNameFirst)
        {
            // A null day count means @LastXDays is not sent at all.
            return Load(LastNameFirst, null);
        }

        public garsaTraDataSet.CollectionDetailsRawEventsDataTable Load(bool LastNameFirst, int? SelectionDays)
        {
            return GetRawEvents(LastNameFirst, SelectionDays);
        }

        private garsaTraDataSet.CollectionDetailsRawEventsDataTable GetRawEvents(bool LastNameFirst, int? SelectionDays)
        {
            garsaTraDataSet.CollectionDetailsRawEventsDataTable rawEvents = new garsaTraDataSet.CollectionDetailsRawEventsDataTable();

            using (SqlConnection conn = new SqlConnection(_connection))
            {
                using (SqlDataAdapter adap = new SqlDataAdapter("usp_CollectionDetailsRawEvents", conn))
                {
                    adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                    adap.SelectCommand.CommandTimeout = 180;

                    if (SelectionDays.HasValue)
                    {
                        // This parameter is typed Int, while the same name is SmallInt in
                        // CollectionDetailsDevices. With HasValue true, the boxed int? is a plain
                        // boxed int.
                        adap.SelectCommand.Parameters.Add("@LastXDays", SqlDbType.Int).Value = SelectionDays;
                    }
                    // The bool is assigned directly, with no conversion to 1 or 0 as in
                    // CollectionDetailsDevices.
                    adap.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;

                    // Only Fill is guarded. An exception while the command or its parameters are
                    // being set up propagates without the Information log entry or the table
                    // disposal.
                    try
                    {
                        adap.Fill(rawEvents);
                    }
                    catch (Exception Ex)
                    {
                        Log.Information(Ex.Message);
                        rawEvents.Dispose();
                        rawEvents = null;
                        throw Ex;
                    }
                }
            }
            return rawEvents;
        }
        #endregion
        #region Implementation of IDisposable
        public void Dispose()
        {
        }
        #endregion
    }
}
