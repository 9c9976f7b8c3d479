/*
 * Wraps the stored procedures that turn one imported raw event into time-record data. Each public
 * method opens its own connection from the connection string captured at construction. ParseRecord
 * and ProcessRecord run inside a local transaction, read the procedure's return code and hand back
 * GUIDs through out parameters. They roll back and log on SqlException instead of throwing. The
 * GUIDs that ParseRecord returns match, by type, the inputs of ProcessRecord and of
 * ProcessOtherData, ProcessEquipment and ProcessDataTypeItems, which run without a transaction and
 * let every exception reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;

namespace garsaTra.DataLayer {
public class RawEvent {
	/// <summary>
	/// Copied once from Connections.CurrentConnection in the constructor, so a later change to the
	/// current connection does not reach an existing instance.
	/// </summary>
	private string _Connection = string.Empty;

	public RawEvent() {
		_Connection = Connections.CurrentConnection;
	}
		public void ParseRecord(short deviceType, Guid importSessionGUID, string rawEventGUID, out Guid TimeRecordGUID, out Guid ActivityGUID, out Guid EmployeeGUID, out Guid SiteGUID) {
			// The outputs are cleared first, so a normal return after a non-zero return code or a
			// caught SqlException always leaves them as Guid.Empty.
			TimeRecordGUID = Guid.Empty;
			ActivityGUID = Guid.Empty;
			EmployeeGUID = Guid.Empty;
			SiteGUID = Guid.Empty;
			const string procedureName = "usp_RawEventsParseRecord";
			using (SqlConnection cn = new SqlConnection(_Connection)) {
				SqlTransaction st = null;
				using (SqlCommand cm = new SqlCommand(procedureName, cn)) {
					cn.Open();
					// The command must be enlisted in the transaction, because SqlClient refuses
					// to run a command on a connection that has a pending local transaction unless
					// the command is attached to it.
					st = cn.BeginTransaction();
					cm.Transaction = st;
					try {
						cm.CommandType = CommandType.StoredProcedure;
						cm.CommandTimeout = 180;
						cm.Parameters.Add("@RawEvent", System.Data.SqlDbType.NVarChar, 38).Value = rawEventGUID;
						cm.Parameters.Add("@ImportSession", System.Data.SqlDbType.VarChar, 36).Value = importSessionGUID.ToString();
						cm.Parameters.Add("@OutTimeRecordGUID", System.Data.SqlDbType.VarChar, 36).Direction = ParameterDirection.Output;
						cm.Parameters.Add("@OutActivityGUID", System.Data.SqlDbType.VarChar, 36).Direction = ParameterDirection.Output;
						cm.Parameters.Add("@OutEmployeeGUID", System.Data.SqlDbType.VarChar, 36).Direction = ParameterDirection.Output;
						cm.Parameters.Add("@OutSiteGUID", System.Data.SqlDbType.VarChar, 36).Direction = ParameterDirection.Output;
						cm.Parameters.Add("@DeviceDateTypeID", System.Data.SqlDbType.SmallInt).Value = deviceType;
						cm.Parameters.Add("RtnValue", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
						cm.ExecuteNonQuery();
						// The outputs are read only when the return code is 0. Any other code
						// leaves all four GUIDs empty, yet the transaction below is still
						// committed.
						if (Convert.ToInt32(cm.Parameters["RtnValue"].Value) == 0) {
							TimeRecordGUID = new Guid(cm.Parameters["@OutTimeRecordGUID"].Value.ToString());
							ActivityGUID = new Guid(cm.Parameters["@OutActivityGUID"].Value.ToString());
							EmployeeGUID = new Guid(cm.Parameters["@OutEmployeeGUID"].Value.ToString());
							SiteGUID = new Guid(cm.Parameters["@OutSiteGUID"].Value.ToString());
						}
						st.Commit();
					} catch (SqlException sqlE) {
						// Only SqlException is handled: it is rolled back and logged, not
						// rethrown, so the caller sees empty GUIDs rather than an error. Any other
						// exception, such as an output value that is not a GUID string, skips this
						// handler and propagates after the finally block disposes the transaction.
						st.Rollback();
						garsaTra.Logging.Log.Error(string.Format("ParseRecord: {0}", sqlE.Message));
					} finally {
						if (st != null) {
							st.Dispose();
							st = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Records one parsed raw event against the given employee, activity and optional site, and
		/// returns the new time record through TimeRecordGUID. It uses the same transaction,
		/// return-code and error pattern as ParseRecord, so a SqlException or a non-zero return
		/// code leaves the output as Guid.Empty.
		/// </summary>
		public void ProcessRecord(short deviceType, Guid importSessionGUID, string rawEventGUID, DateTime touchDate, Guid EmployeeGUID, Guid ActivityGUID, Guid SiteGUID, out Guid TimeRecordGUID) {
			TimeRecordGUID = Guid.Empty;
			const string procedureName = "usp_RawEventsProcessRecord";
			using (SqlConnection cn = new SqlConnection(_Connection)) {
				SqlTransaction st = null;
				using (SqlCommand cm = new SqlCommand(procedureName, cn)) {
					cn.Open();
					st = cn.BeginTransaction();
					cm.Transaction = st;
					try {
						cm.CommandType = CommandType.StoredProcedure;
						cm.CommandTimeout = 180;
						cm.Parameters.Add("@RawEvent", System.Data.SqlDbType.NVarChar, 38).Value = rawEventGUID;
						cm.Parameters.Add("@ImportSession", System.Data.SqlDbType.VarChar, 36).Value = importSessionGUID.ToString();
						cm.Parameters.Add("@EmployeeGUID", System.Data.SqlDbType.VarChar, 36).Value = EmployeeGUID.ToString();
						// An empty SiteGUID is sent as SQL NULL, while empty employee and activity
						// GUIDs are sent in their text form.
						cm.Parameters.Add("@SiteGUID", System.Data.SqlDbType.VarChar, 36).Value = SiteGUID == Guid.Empty ? (object)DBNull.Value : SiteGUID.ToString();
						cm.Parameters.Add("@ActivityGUID", System.Data.SqlDbType.VarChar, 36).Value = ActivityGUID.ToString();
						cm.Parameters.Add("@TouchDate", System.Data.SqlDbType.DateTime).Value = touchDate;						
						cm.Parameters.Add("@OutTimeRecordGUID", System.Data.SqlDbType.VarChar, 36).Direction = ParameterDirection.Output;
						cm.Parameters.Add("@DeviceDateTypeID", System.Data.SqlDbType.SmallInt).Value = deviceType;
						cm.Parameters.Add("RtnValue", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
						cm.ExecuteNonQuery();
						if (Convert.ToInt32(cm.Parameters["RtnValue"].Value) == 0)
							TimeRecordGUID = new Guid(cm.Parameters["@OutTimeRecordGUID"].Value.ToString());
						st.Commit();
					} catch (SqlException sqlE) {
						st.Rollback();
						garsaTra.Logging.Log.Error(string.Format("ProcessRecord: {0}", sqlE.Message));
					} finally {
						if (st != null) {
							st.Dispose();
							st = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Passes the GUIDs as uniqueidentifier values rather than strings. There is no transaction
		/// or catch, so any exception reaches the caller, and Guid.Empty arguments are sent as
		/// values, not NULL.
		/// </summary>
		public void ProcessOtherData(Guid rawEventGUID, Guid timeRecordGUID, Guid activityGUID) {
			const string procedureName = "usp_RawEventsProcessOtherData";
			using (SqlConnection cn = new SqlConnection(_Connection)) {
				using (SqlCommand cm = new SqlCommand(procedureName, cn)) {
					cn.Open();
					cm.CommandType = CommandType.StoredProcedure;
					cm.CommandTimeout = 180;
					cm.Parameters.Add("@RawEventGUID", System.Data.SqlDbType.UniqueIdentifier).Value = rawEventGUID;
					cm.Parameters.Add("@TimeRecordGUID", System.Data.SqlDbType.UniqueIdentifier).Value = timeRecordGUID;
					cm.Parameters.Add("@ActivityGUID", System.Data.SqlDbType.UniqueIdentifier).Value = activityGUID;
					cm.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Takes only the raw event GUID. Like the other follow-up calls, it runs without a
		/// transaction and does not catch errors.
		/// </summary>
		public void ProcessSpecialEvent(Guid rawEventGUID) {
			const string procedureName = "usp_RawEventsProcessSpecialEvent";
			using (SqlConnection cn = new SqlConnection(_Connection)) {
				using (SqlCommand cm = new SqlCommand(procedureName, cn)) {
					cn.Open();
					cm.CommandType = CommandType.StoredProcedure;
					cm.CommandTimeout = 180;
					cm.Parameters.Add("@RawEventGUID", System.Data.SqlDbType.UniqueIdentifier).Value = rawEventGUID;
					cm.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Same pattern as ProcessOtherData, run against the equipment procedure.
		/// </summary>
		public void ProcessEquipment(Guid rawEventGUID, Guid timeRecordGUID, Guid activityGUID) {
			const string procedureName = "usp_RawEventsProcessEquipment";
			using (SqlConnection cn = new SqlConnection(_Connection)) {
				using (SqlCommand cm = new SqlCommand(procedureName, cn)) {
					cn.Open();
					cm.CommandType = CommandType.StoredProcedure;
					cm.CommandTimeout = 180;
					cm.Parameters.Add("@RawEventGUID", System.Data.SqlDbType.UniqueIdentifier).Value = rawEventGUID;
					cm.Parameters.Add("@TimeRecordGUID", System.Data.SqlDbType.UniqueIdentifier).Value = timeRecordGUID;
					cm.Parameters.Add("@ActivityGUID", System.Data.SqlDbType.UniqueIdentifier).Value = activityGUID;
					cm.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Same pattern as ProcessOtherData, without an activity argument.
		/// </summary>
		public void ProcessDataTypeItems(Guid rawEventGUID, Guid timeRecordGUID) {
			const string procedureName = "usp_RawEventsProcessDataTypeItems";
			using (SqlConnection cn = new SqlConnection(_Connection)) {
				using (SqlCommand cm = new SqlCommand(procedureName, cn)) {
					cn.Open();
					cm.CommandType = CommandType.StoredProcedure;
					cm.CommandTimeout = 180;
					cm.Parameters.Add("@RawEventGUID", System.Data.SqlDbType.UniqueIdentifier).Value = rawEventGUID;
					cm.Parameters.Add("@TimeRecordGUID", System.Data.SqlDbType.UniqueIdentifier).Value = timeRecordGUID;
					cm.ExecuteNonQuery();
				}
			}
		}
}}
