/*
 * Inserts, updates, deletes and loads time records through stored procedures. Three static
 * builders create the insert, update and delete commands with a 180-second timeout and a
 * source-column mapping for each parameter, so a data adapter can also drive them. Add, Update and
 * Delete instead copy values from one typed row into those parameters by name and run the command
 * once. Load and LoadAWA fill a typed table for one record GUID, and ReconcileStopSite runs a
 * single reconcile procedure. Every method opens and disposes its own connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class TimeRecord
    {

        #region Class Variables

        /// <summary>
        /// Captured from Connections.CurrentConnection in the constructor; the static command
        /// builders do not use it and take their connection from the caller.
        /// </summary>
        private String _Connection = "";

        #endregion

        #region Constructor

        public TimeRecord()
        {
            _Connection = Connections.CurrentConnection;
        }

        #endregion

        #region Commands

        /// <summary>
        ///launch command to insert a time record, not overwriting record
        /// </summary>
        public static SqlCommand InsertCommand(SqlConnection conn)
        {

            // The collection initializer adds @TimeRecordGUID first as VarChar(36) mapped to
            // TimeRecordGUID; 36 fits a hyphenated GUID string. CommandTimeout of 180 seconds
            // replaces the 30-second default.
            SqlCommand cmd = new SqlCommand("usp_TimeRecordInsert", conn) { CommandType = CommandType.StoredProcedure, CommandTimeout = 180, Parameters = { { "@TimeRecordGUID", SqlDbType.VarChar, 36, "TimeRecordGUID" } } };
            cmd.Parameters.Add("@TimeRecordTypeID", SqlDbType.SmallInt).SourceColumn = "TimeRecordTypeID";
            cmd.Parameters.Add("@EmployeeGUID", SqlDbType.VarChar, 36, "EmployeeGUID");
            // The insert takes only the start site and activity, under the names @SiteGUID and
            // @ActivityGUID; there are no stop site or stop activity parameters.
            cmd.Parameters.Add("@SiteGUID", SqlDbType.VarChar, 36, "StartSiteGUID");
            cmd.Parameters.Add("@ActivityGUID", SqlDbType.VarChar, 36, "StartActivityGUID");
            // SmallDateTime keeps whole minutes and a narrower range than DateTime, so seconds are
            // rounded and dates before 1900 or after mid-2079 are rejected.
            cmd.Parameters.Add("@StartDate", SqlDbType.SmallDateTime).SourceColumn = "StartDate";
            cmd.Parameters.Add("@StopDate", SqlDbType.SmallDateTime).SourceColumn = "StopDate";
            // NText carries comments of any length as Unicode text.
            cmd.Parameters.Add("@Comments", SqlDbType.NText).SourceColumn = "Comments";
            cmd.Parameters.Add("@Regular", SqlDbType.Int).SourceColumn = "Regular";
            cmd.Parameters.Add("@OT1", SqlDbType.Int).SourceColumn = "OT1";
            cmd.Parameters.Add("@OT2", SqlDbType.Int).SourceColumn = "OT2";
            cmd.Parameters.Add("@StartDateTypeID", SqlDbType.SmallInt).SourceColumn = "StartDateTypeID";
            cmd.Parameters.Add("@StopDateTypeID", SqlDbType.SmallInt).SourceColumn = "StopDateTypeID";
            // ByGUID, ShiftGuid and PayCodeGuid go as UniqueIdentifier, while the record,
            // employee, site and activity GUIDs go as VarChar(36) strings.
            cmd.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ByGUID";
            // Parameter name and column differ: @DeviceTypeID reads the DeviceType column.
            cmd.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).SourceColumn = "DeviceType";
            // Add(name, type, size, sourceColumn) sets the mapping in one call, as the
            // SourceColumn property does on the other lines.
            cmd.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 266, "DeviceName");
            cmd.Parameters.Add("@ShiftGuid", SqlDbType.UniqueIdentifier).SourceColumn = "ShiftGuid";
            cmd.Parameters.Add("@PayCodeGuid", SqlDbType.UniqueIdentifier).SourceColumn = "PayCodeGuid";
            return cmd;

        }

        /// <summary>
        /// launch a command to update a time record
        /// </summary>
        public static SqlCommand UpdateCommand(SqlConnection conn)
        {

            // Unlike the insert, the update sends start and stop site and activity separately,
            // plus Reconciled, Status and PolicyStatus, but no date type IDs.
            SqlCommand cmd = new SqlCommand("usp_TimeRecordUpdate", conn) { CommandType = CommandType.StoredProcedure, CommandTimeout = 180, Parameters = { { "@TimeRecordGUID", SqlDbType.VarChar, 36, "TimeRecordGUID" } } };
            cmd.Parameters.Add("@TimeRecordTypeID", SqlDbType.SmallInt).SourceColumn = "TimeRecordTypeID";
            cmd.Parameters.Add("@EmployeeGUID", SqlDbType.VarChar, 36, "EmployeeGUID");
            cmd.Parameters.Add("@StartSiteGUID", SqlDbType.VarChar, 36, "StartSiteGUID");
            cmd.Parameters.Add("@StartActivityGUID", SqlDbType.VarChar, 36, "StartActivityGUID");
            cmd.Parameters.Add("@StartDate", SqlDbType.SmallDateTime).SourceColumn = "StartDate";
            cmd.Parameters.Add("@StopSiteGUID", SqlDbType.VarChar, 36, "StopSiteGUID");
            cmd.Parameters.Add("@StopActivityGUID", SqlDbType.VarChar, 36, "StopActivityGUID");
            cmd.Parameters.Add("@StopDate", SqlDbType.SmallDateTime).SourceColumn = "StopDate";
            // Comments are sent as NText here, as in the insert command.
            cmd.Parameters.Add("@Comments", SqlDbType.NText).SourceColumn = "Comments";
            // Reconciled and PolicyStatus go as BigInt and Status as SmallInt, so the row values
            // must fit those ranges.
            cmd.Parameters.Add("@Reconciled", SqlDbType.BigInt).SourceColumn = "Reconciled";
            cmd.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";
            cmd.Parameters.Add("@Regular", SqlDbType.Int).SourceColumn = "Regular";
            cmd.Parameters.Add("@OT1", SqlDbType.Int).SourceColumn = "OT1";
            cmd.Parameters.Add("@OT2", SqlDbType.Int).SourceColumn = "OT2";
            cmd.Parameters.Add("@PolicyStatus", SqlDbType.BigInt).SourceColumn = "PolicyStatus";
            cmd.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ByGUID";
            cmd.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).SourceColumn = "DeviceType";
            cmd.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 266, "DeviceName");
            cmd.Parameters.Add("@ShiftGuid", SqlDbType.UniqueIdentifier).SourceColumn = "ShiftGuid";
            cmd.Parameters.Add("@PayCodeGuid", SqlDbType.UniqueIdentifier).SourceColumn = "PayCodeGuid";
            return cmd;

        }

        /// <summary>
        /// launch command to delete time record
        /// </summary>
        public static SqlCommand DeleteCommand(SqlConnection conn)
        {

            // The delete sends the same identifying, site, activity and date fields as the insert,
            // but no comments, hours, date types, shift or pay code; what it matches on is left to
            // the procedure.
            SqlCommand cmd = new SqlCommand("usp_TimeRecordDelete", conn) { CommandType = CommandType.StoredProcedure, CommandTimeout = 180, Parameters = { { "@TimeRecordGUID", SqlDbType.VarChar, 36, "TimeRecordGUID" } } };
            cmd.Parameters.Add("@TimeRecordTypeID", SqlDbType.SmallInt).SourceColumn = "TimeRecordTypeID";
            cmd.Parameters.Add("@EmployeeGUID", SqlDbType.VarChar, 36, "EmployeeGUID");
            cmd.Parameters.Add("@SiteGUID", SqlDbType.VarChar, 36, "StartSiteGUID");
            cmd.Parameters.Add("@ActivityGUID", SqlDbType.VarChar, 36, "StartActivityGUID");
            cmd.Parameters.Add("@StartDate", SqlDbType.SmallDateTime).SourceColumn = "StartDate";
            cmd.Parameters.Add("@StopDate", SqlDbType.SmallDateTime).SourceColumn = "StopDate";
            cmd.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ByGUID";
            cmd.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).SourceColumn = "DeviceType";
            cmd.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 266, "DeviceName");
            return cmd;
        }
        #endregion

        #region CRUD

        /// <summary>
        /// add a new time record
        /// </summary>
        public void Add(garsaTraDataSet.TimeRecordRow timeRecord)
        {

            // A new connection per call; the using blocks close it and dispose the command even
            // when ExecuteNonQuery throws.
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                using (SqlCommand cmd = InsertCommand(conn))
                {
                    conn.Open();
                    // Key fields go through typed properties and the rest through the row indexer,
                    // which hands DBNull.Value straight to the parameter so those columns can
                    // reach the procedure as SQL NULL.
                    cmd.Parameters["@TimeRecordGUID"].Value = timeRecord.TimeRecordGUID;
                    cmd.Parameters["@TimeRecordTypeID"].Value = timeRecord.TimeRecordTypeID;
                    cmd.Parameters["@EmployeeGUID"].Value = timeRecord.EmployeeGUID;
                    // The row's StartSiteGUID and StartActivityGUID feed @SiteGUID and
                    // @ActivityGUID, matching the mappings in InsertCommand.
                    cmd.Parameters["@SiteGUID"].Value = timeRecord.StartSiteGUID;
                    cmd.Parameters["@ActivityGUID"].Value = timeRecord.StartActivityGUID;
                    cmd.Parameters["@StartDate"].Value = timeRecord["StartDate"];
                    cmd.Parameters["@StopDate"].Value = timeRecord["StopDate"];
                    cmd.Parameters["@Comments"].Value = timeRecord["Comments"];
                    cmd.Parameters["@Regular"].Value = timeRecord["Regular"];
                    cmd.Parameters["@OT1"].Value = timeRecord["OT1"];
                    cmd.Parameters["@OT2"].Value = timeRecord["OT2"];
                    cmd.Parameters["@StartDateTypeID"].Value = timeRecord["StartDateTypeID"];
                    cmd.Parameters["@StopDateTypeID"].Value = timeRecord["StopDateTypeID"];
                    cmd.Parameters["@ByGUID"].Value = timeRecord["ByGUID"];
                    cmd.Parameters["@DeviceTypeID"].Value = timeRecord["DeviceType"];
                    cmd.Parameters["@DeviceName"].Value = timeRecord["DeviceName"];
                    cmd.Parameters["@ShiftGuid"].Value = timeRecord["ShiftGuid"];
                    cmd.Parameters["@PayCodeGuid"].Value = timeRecord["PayCodeGuid"];
                    // The affected-row count is discarded, so an insert that changes nothing still
                    // returns normally.
                    cmd.ExecuteNonQuery();
                }
            }

        }

        /// <summary>
        /// update a time record
        /// </summary>
        public void Update(garsaTraDataSet.TimeRecordRow timeRecord)
        {

            // Same pattern as Add: fresh connection, command from UpdateCommand, values copied
            // from the row, one execution.
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                using (SqlCommand cmd = UpdateCommand(conn))
                {
                    conn.Open();
                    cmd.Parameters["@TimeRecordGUID"].Value = timeRecord.TimeRecordGUID;
                    cmd.Parameters["@TimeRecordTypeID"].Value = timeRecord.TimeRecordTypeID;
                    cmd.Parameters["@EmployeeGUID"].Value = timeRecord.EmployeeGUID;
                    cmd.Parameters["@StartSiteGUID"].Value = timeRecord["StartSiteGUID"];
                    cmd.Parameters["@StartActivityGUID"].Value = timeRecord["StartActivityGUID"];
                    cmd.Parameters["@StartDate"].Value = timeRecord["StartDate"];
                    cmd.Parameters["@StopSiteGUID"].Value = timeRecord["StopSiteGUID"];
                    cmd.Parameters["@StopActivityGUID"].Value = timeRecord["StopActivityGUID"];
                    cmd.Parameters["@StopDate"].Value = timeRecord["StopDate"];
                    cmd.Parameters["@Comments"].Value = timeRecord["Comments"];
                    // Reconciled, Status and PolicyStatus come from typed properties, like the key
                    // fields, rather than through the indexer.
                    cmd.Parameters["@Reconciled"].Value = timeRecord.Reconciled;
                    cmd.Parameters["@Status"].Value = timeRecord.Status;
                    cmd.Parameters["@Regular"].Value = timeRecord["Regular"];
                    cmd.Parameters["@OT1"].Value = timeRecord["OT1"];
                    cmd.Parameters["@OT2"].Value = timeRecord["OT2"];
                    cmd.Parameters["@PolicyStatus"].Value = timeRecord.PolicyStatus;
                    cmd.Parameters["@ByGUID"].Value = timeRecord["ByGUID"];
                    cmd.Parameters["@DeviceTypeID"].Value = timeRecord["DeviceType"];
                    cmd.Parameters["@DeviceName"].Value = timeRecord["DeviceName"];
                    cmd.Parameters["@ShiftGuid"].Value = timeRecord["ShiftGuid"];
                    cmd.Parameters["@PayCodeGuid"].Value = timeRecord["PayCodeGuid"];
                    // Only the update procedure receives the stop site and activity; the returned
                    // row count is ignored.
                    cmd.ExecuteNonQuery();
                }
            }

        }

        /// <summary>
        /// delete a time record
        /// </summary>
        public void Delete(garsaTraDataSet.TimeRecordRow timeRecord)
        {

            // Delete takes the full row, not just its GUID, because DeleteCommand declares
            // parameters for the identifying, site, activity and date fields.
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                using (SqlCommand cmd = DeleteCommand(conn))
                {
                    conn.Open();
                    // Every one of the ten parameters built by DeleteCommand is filled from the
                    // row, site and activity again from the start columns.
                    cmd.Parameters["@TimeRecordGUID"].Value = timeRecord.TimeRecordGUID;
                    cmd.Parameters["@TimeRecordTypeID"].Value = timeRecord.TimeRecordTypeID;
                    cmd.Parameters["@EmployeeGUID"].Value = timeRecord.EmployeeGUID;
                    cmd.Parameters["@SiteGUID"].Value = timeRecord["StartSiteGUID"];
                    cmd.Parameters["@ActivityGUID"].Value = timeRecord["StartActivityGUID"];
                    cmd.Parameters["@StartDate"].Value = timeRecord["StartDate"];
                    cmd.Parameters["@StopDate"].Value = timeRecord["StopDate"];
                    cmd.Parameters["@ByGUID"].Value = timeRecord["ByGUID"];
                    cmd.Parameters["@DeviceTypeID"].Value = timeRecord["DeviceType"];
                    cmd.Parameters["@DeviceName"].Value = timeRecord["DeviceName"];
                    cmd.ExecuteNonQuery();
                }
            }

        }

        /// <summary>
        /// Fills a typed table with the result of usp_TimeRecordsGet for one record GUID;
        /// LastNameFirst goes to the procedure as a bit.
        /// </summary>
        public garsaTraDataSet.TimeRecordDataTable Load(Boolean LastNameFirst, Guid TimeRecordGUID)
        {

            // The table is created before the fill so a failure can dispose it.
            garsaTraDataSet.TimeRecordDataTable dt = new garsaTraDataSet.TimeRecordDataTable();
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_TimeRecordsGet", conn))
                {

                    try
                    {
                        da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        // Same 180-second timeout as the modification commands.
                        da.SelectCommand.CommandTimeout = 180;
                        da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                        // The GUID is sent as its 36-character string, not as UniqueIdentifier as
                        // in ReconcileStopSite.
                        da.SelectCommand.Parameters.Add("@TimeRecordGUID", SqlDbType.VarChar, 36).Value = TimeRecordGUID.ToString();
                        da.Fill(dt);

                    }
                    catch (Exception e)
                    {
                        // Any failure is logged as a warning and turned into a null return after
                        // the table is disposed, so callers must check for null rather than catch.
                        Log.Warning(e.Message);
                        dt.Dispose();
                        dt = null;
                    }

                }
            }
            return dt;

        }

        /// <summary>
        /// Same as Load, parameter for parameter, but reads from usp_TimeRecordsGetAWA; errors
        /// likewise produce null.
        /// </summary>
        public garsaTraDataSet.TimeRecordDataTable LoadAWA(Boolean LastNameFirst, Guid TimeRecordGUID)
        {

            garsaTraDataSet.TimeRecordDataTable dt = new garsaTraDataSet.TimeRecordDataTable();
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_TimeRecordsGetAWA", conn))
                {

                    try
                    {
                        da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        da.SelectCommand.CommandTimeout = 180;
                        da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                        da.SelectCommand.Parameters.Add("@TimeRecordGUID", SqlDbType.VarChar, 36).Value = TimeRecordGUID.ToString();
                        da.Fill(dt);

                    }
                    catch (Exception e)
                    {
                        Log.Warning(e.Message);
                        dt.Dispose();
                        dt = null;
                    }

                }
            }
            return dt;

        }

        /// <summary>
        /// Runs usp_TimeRecordReconcileStopSite for one record; the GUID goes as UniqueIdentifier
        /// and nothing is returned or checked.
        /// </summary>
        public void ReconcileStopSite(Guid timeRecordGUID)
        {

            using (SqlConnection conn = new SqlConnection(this._Connection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_TimeRecordReconcileStopSite", conn))
                {
                    // Open is required here because ExecuteNonQuery, unlike Fill, does not open
                    // the connection itself.
                    conn.Open();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandTimeout = 180;
                    cmd.Parameters.Add("@TimeRecordGUID", SqlDbType.UniqueIdentifier).Value = timeRecordGUID;
                    cmd.ExecuteNonQuery();
                }
            }

        }

        #endregion

    }
}
