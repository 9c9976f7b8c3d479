/*
 * Loads and saves the links between holders, devices and activities. Every Load variant writes the
 * same five fields, a date-check flag and four GUID filters, then calls one private method that
 * passes all of them to usp_DeviceHolderActivitiesGet. These fields are the only channel from the
 * public calls to that query, so calls on one instance must not overlap. Update and MarkReturned
 * send a changed table back through commands built by DeviceHolderActivity. Each call opens and
 * disposes its own connection and adapter.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Summary description for DeviceHolderActivities.
    /// </summary>
    public class DeviceHolderActivities : IDisposable
    {
        #region Declarations
        bool _CheckDate;
        string _Connection = "";
        /// <summary>
        /// These are the four filters. Each Load call sets at most one of them from its argument
        /// and resets the others to Guid.Empty.
        /// </summary>
        Guid _DeviceHolderActivityGUID = Guid.Empty;
        Guid _HolderGUID = Guid.Empty;
        Guid _DeviceGUID = Guid.Empty;
        Guid _ActivityGUID = Guid.Empty;
        #endregion

        #region Constructor
        public DeviceHolderActivities()
        {
            _Connection = Connections.CurrentConnection;
        }
        #endregion

        #region Static Methods
        public static garsaTraDataSet.DeviceHolderActivityDataTable NewDataTable()
        {
            return new garsaTraDataSet.DeviceHolderActivityDataTable();
        }

        #endregion

        #region Database Methods

        /// <summary>
        /// Loads DeviceHolderActivity Data Table with Activities.
        /// </summary>
        /// <returns>garsaTraDataSet.DeviceHolderActivityDataTable</returns>
        public garsaTraDataSet.DeviceHolderActivityDataTable Load(bool LastNameFirst)
        {
            // Every field is reset so that a filter left over from an earlier call on this
            // instance is not sent again.
            _CheckDate = false;
            _DeviceHolderActivityGUID = Guid.Empty;
            _DeviceGUID = Guid.Empty;
            _HolderGUID = Guid.Empty;
            _ActivityGUID = Guid.Empty;

            return GetDeviceHolderActivities(LastNameFirst);
        }

        /// <summary>
        /// Loads DeviceHolderActivity Data Table with Activities.
        /// </summary>
        /// <returns>garsaTraDataSet.DeviceHolderActivityDataTable</returns>
        public garsaTraDataSet.DeviceHolderActivityDataTable Load(bool LastNameFirst, bool CheckDate)
        {
            _CheckDate = CheckDate;
            _DeviceHolderActivityGUID = Guid.Empty;
            _DeviceGUID = Guid.Empty;
            _HolderGUID = Guid.Empty;
            _ActivityGUID = Guid.Empty;

            return GetDeviceHolderActivities(LastNameFirst);
        }

        public garsaTraDataSet.DeviceHolderActivityDataTable Load(bool LastNameFirst, Guid DeviceHolderActivityGUID)
        {
            _CheckDate = false;
            // Filters on one record's own GUID; the date check is always off for this overload.
            _DeviceHolderActivityGUID = DeviceHolderActivityGUID;
            _DeviceGUID = Guid.Empty;
            _HolderGUID = Guid.Empty;
            _ActivityGUID = Guid.Empty;

            return GetDeviceHolderActivities(LastNameFirst);
        }

        public garsaTraDataSet.DeviceHolderActivityDataTable LoadByHolderGUID(bool LastNameFirst, Guid HolderGUID)
        {
            _CheckDate = false;
            _DeviceHolderActivityGUID = Guid.Empty;
            _DeviceGUID = Guid.Empty;
            // Only the holder filter is set; the other GUIDs go out empty.
            _HolderGUID = HolderGUID;
            _ActivityGUID = Guid.Empty;

            return GetDeviceHolderActivities(LastNameFirst);
        }

        public garsaTraDataSet.DeviceHolderActivityDataTable LoadByHolderGUID(bool LastNameFirst, Guid HolderGUID, bool CheckDate)
        {
            _CheckDate = CheckDate;
            _DeviceHolderActivityGUID = Guid.Empty;
            _DeviceGUID = Guid.Empty;
            _HolderGUID = HolderGUID;
            _ActivityGUID = Guid.Empty;

            return GetDeviceHolderActivities(LastNameFirst);
        }

        public garsaTraDataSet.DeviceHolderActivityDataTable LoadByDeviceGUID(bool LastNameFirst, Guid DeviceGUID)
        {
            _CheckDate = false;
            _DeviceHolderActivityGUID = Guid.Empty;
            // Same pattern, with the device as the only filter.
            _DeviceGUID = DeviceGUID;
            _HolderGUID = Guid.Empty;
            _ActivityGUID = Guid.Empty;

            return GetDeviceHolderActivities(LastNameFirst);
        }

        public garsaTraDataSet.DeviceHolderActivityDataTable LoadByDeviceGUID(bool LastNameFirst, Guid DeviceGUID, bool CheckDate)
        {
            _CheckDate = CheckDate;
            _DeviceHolderActivityGUID = Guid.Empty;
            _DeviceGUID = DeviceGUID;
            _HolderGUID = Guid.Empty;
            _ActivityGUID = Guid.Empty;

            return GetDeviceHolderActivities(LastNameFirst);
        }

        public garsaTraDataSet.DeviceHolderActivityDataTable LoadByActivityGUID(bool LastNameFirst, Guid ActivityGUID)
        {
            _CheckDate = false;
            _DeviceHolderActivityGUID = Guid.Empty;
            _DeviceGUID = Guid.Empty;
            _HolderGUID = Guid.Empty;
            // Same pattern, with the activity as the only filter.
            _ActivityGUID = ActivityGUID;

            return GetDeviceHolderActivities(LastNameFirst);
        }

        public garsaTraDataSet.DeviceHolderActivityDataTable LoadByActivityGUID(bool LastNameFirst, Guid ActivityGUID, bool CheckDate)
        {
            _CheckDate = CheckDate;
            _DeviceHolderActivityGUID = Guid.Empty;
            _DeviceGUID = Guid.Empty;
            _HolderGUID = Guid.Empty;
            _ActivityGUID = ActivityGUID;

            return GetDeviceHolderActivities(LastNameFirst);
        }

        private garsaTraDataSet.DeviceHolderActivityDataTable GetDeviceHolderActivities(bool LastNameFirst)
        {
            // Declare variables
            garsaTraDataSet.DeviceHolderActivityDataTable _DeviceHolderActivities = new garsaTraDataSet.DeviceHolderActivityDataTable();

            SqlConnection _SQLConnection = new SqlConnection(_Connection);
            SqlDataAdapter _SQLDataAdapter = new SqlDataAdapter();

            // Build SQL Adapter
            try
            {
                _SQLDataAdapter.SelectCommand = new SqlCommand("usp_DeviceHolderActivitiesGet", _SQLConnection);
                _SQLDataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                _SQLDataAdapter.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                // GUIDs travel as 36-character strings and are never NULL, even when unset.
                _SQLDataAdapter.SelectCommand.Parameters.Add("@DeviceHolderActivityGUID", SqlDbType.VarChar, 36).Value = _DeviceHolderActivityGUID.ToString();
                _SQLDataAdapter.SelectCommand.Parameters.Add("@DeviceGUID", SqlDbType.VarChar, 36).Value = _DeviceGUID.ToString();
                _SQLDataAdapter.SelectCommand.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).Value = _HolderGUID.ToString();
                _SQLDataAdapter.SelectCommand.Parameters.Add("@ActivityGUID", SqlDbType.VarChar, 36).Value = _ActivityGUID.ToString();
                _SQLDataAdapter.SelectCommand.Parameters.Add("@CheckDate", SqlDbType.Bit).Value = _CheckDate;

                // Fill opens and closes the connection around the query.
                _SQLDataAdapter.Fill(_DeviceHolderActivities);

            }
            catch (Exception Ex)
            {
                garsaTra.Logging.Log.Warning(Ex.Message);
                // The table is disposed before rethrowing, so a failed load hands nothing back.
                _DeviceHolderActivities.Dispose();
                _DeviceHolderActivities = null;
                throw Ex;
            }
            finally
            {
                _SQLDataAdapter.Dispose();
                _SQLDataAdapter = null;

                _SQLConnection.Dispose();
                _SQLConnection = null;
            }


            return _DeviceHolderActivities;
        }

        /// <summary>
        /// Added and Modified rows are both sent through commands from
        /// DeviceHolderActivity.UpsertCommand. No DeleteCommand is set, so a table holding deleted
        /// rows makes the adapter throw instead of saving.
        /// </summary>
        public void Update(garsaTraDataSet.DeviceHolderActivityDataTable DHA)
        {

            SqlConnection _SQLConnection = new SqlConnection(_Connection);
            SqlDataAdapter _SQLDataAdapter = new SqlDataAdapter();

            try
            {
                // Both slots are filled from the same builder, so an inserted row and an updated
                // row go through the same procedure call.
                _SQLDataAdapter.InsertCommand = DeviceHolderActivity.UpsertCommand(_SQLConnection);
                _SQLDataAdapter.UpdateCommand = DeviceHolderActivity.UpsertCommand(_SQLConnection);

                // Rows that save successfully are accepted by the adapter, so their state returns
                // to Unchanged.
                _SQLDataAdapter.Update(DHA);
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

        /// <summary>
        /// Marks the Device Holder Activities selected as Returned.
        /// </summary>
        /// <param name="dha"></param>
        public void MarkReturned(garsaTraDataSet.DeviceHolderActivityDataTable dha)
        {
            SqlConnection _SQLConnection = new SqlConnection(_Connection);
            SqlDataAdapter _SQLDataAdapter = new SqlDataAdapter();

            try
            {
                // Only an UpdateCommand is set, so only Modified rows reach the database and
                // Unchanged rows are skipped. A table containing Added or Deleted rows makes the
                // adapter throw, so rows must be edited, not added, to be marked.
                _SQLDataAdapter.UpdateCommand = DeviceHolderActivity.MarkReturnedCommand(_SQLConnection);

                _SQLDataAdapter.Update(dha);
            }
            catch (Exception Ex)
            {
                // Logged as a warning and rethrown; rows already sent before the failure stay
                // saved, since no transaction is used.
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

        /// <summary>
        /// Nothing to release here: connections and adapters live only inside each method call.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
