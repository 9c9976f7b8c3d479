/*
 * Handles RawEvents rows as a batch. It loads them into typed tables by session, time record,
 * import status or date range, saves inserted and edited rows in one transaction, moves or deletes
 * rows by import status, and reports counts for archiving. Each method opens its own short-lived
 * connection. Most use the connection string captured at construction, but Delete,
 * DeleteDuplicates and the static RawEventsAffectedCount read Connections.CurrentConnection at
 * call time. Error handling differs per method: some loaders log a SqlException and return null,
 * others log and rethrow, and CheckYear retries.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using garsaTra.DataLayer.garsaTraDataSetTableAdapters;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
	public class RawEvents
	{
		private string _Connection = string.Empty;

		public RawEvents()
		{
			_Connection = Connections.CurrentConnection;
		}

		/// <summary>
		/// Returns an empty typed RawEvents table. Rows added to it are in the Added state, so
		/// Update sends them through the insert procedure.
		/// </summary>
		public static garsaTraDataSet.RawEventsDataTable NewDataTable()
		{
			return new garsaTraDataSet.RawEventsDataTable();
		}

		/// <summary>
		/// Runs the year check and retries after any SqlException, not only deadlocks, for up to
		/// five attempts with a two-second pause before each retry. Example: failures on tries one
		/// and two followed by success on try three log two errors and two warnings, sleep twice
		/// and return normally. Five failures leave deadlockCount at 5, end the loop and rethrow
		/// the last exception. Exceptions other than SqlException are not retried.
		/// </summary>
		public void CheckYear(int year) {
			const string procedureName = "usp_RawEventsCheckYear";
			bool deadlock = false;
			int deadlockCount = 0;
			SqlException lastDeadlockException = null;
			
			do {
				if (deadlock) {
					Log.Warning("Reprocessing RawEvents.CheckYear because of deadlock.  Count: {0}", deadlockCount);
					System.Threading.Thread.Sleep(2000);
				}
				deadlock = false;
				
				try {
					using (SqlConnection cn = new SqlConnection(_Connection))	{
						using (SqlCommand cm = new SqlCommand(procedureName, cn))	{
							cn.Open();
							cm.CommandType = CommandType.StoredProcedure;
							cm.CommandTimeout = 180;
							cm.Parameters.Add("@Year", System.Data.SqlDbType.Int).Value = year;
							cm.ExecuteNonQuery();
						}
					}
				} catch (SqlException sqlException) {
					lastDeadlockException = sqlException;
					deadlock = true;
					deadlockCount++;
					Log.Error(string.Empty,sqlException);
				}
				
				// Cleared only after a successful pass, so a failure on the fifth try is rethrown
				// below after logging.
				if (!deadlock) lastDeadlockException = null;
			} while (deadlock && deadlockCount < 5);
			
			if (lastDeadlockException != null && deadlock) {
				throw lastDeadlockException;
			}
		}

		/// <summary>
		/// A SqlException is logged as a warning and becomes a null return, so callers must check
		/// for null. Other exceptions propagate.
		/// </summary>
		public garsaTraDataSet.RawEventsDataTable LoadByTimeRecordGUID(Guid TimeRecordGUID, bool lastNameFirst)
		{
			garsaTraDataSet.RawEventsDataTable dt = new garsaTraDataSet.RawEventsDataTable();
			const string procedureName = "usp_RawEventsGetByTimeRecordGUID";
			using (SqlConnection cn = new SqlConnection(_Connection))
			{
				using (SqlDataAdapter da = new SqlDataAdapter(procedureName, cn))
				{
					try
					{
						da.SelectCommand.CommandType = CommandType.StoredProcedure;
						da.SelectCommand.Parameters.Add("@TimeRecordGUID", System.Data.SqlDbType.VarChar, 36).Value = TimeRecordGUID.ToString();
						da.SelectCommand.Parameters.Add("@LastNameFirst", System.Data.SqlDbType.Bit).Value = lastNameFirst;
						da.Fill(dt);
					}
					catch (SqlException sqlE)
					{
						Log.Warning(sqlE.Message);
						dt.Dispose();
						dt = null;
					}
				}
			}
			return dt;
		}

		/// <summary>
		/// Uses the same null-on-SqlException pattern as LoadByTimeRecordGUID, filtered by employee
		/// and a start and stop date.
		/// </summary>
		public garsaTraDataSet.RawEventsOtherDataDataTable LoadOtherData(bool lastNameFirst, Guid employeeGUID, DateTime startDate, DateTime stopDate)
		{
			garsaTraDataSet.RawEventsOtherDataDataTable dt = new garsaTraDataSet.RawEventsOtherDataDataTable();
			const string procedureName = "usp_RawEventsGetOtherData";
			using (SqlConnection cn = new SqlConnection(_Connection)) {
				using (SqlDataAdapter da = new SqlDataAdapter(procedureName, cn)) {
					try {
						da.SelectCommand.CommandType = CommandType.StoredProcedure;
						da.SelectCommand.Parameters.Add("@LastNameFirst", System.Data.SqlDbType.Bit).Value = lastNameFirst;
						da.SelectCommand.Parameters.Add("@EmployeeGUID", System.Data.SqlDbType.UniqueIdentifier).Value = employeeGUID;
						da.SelectCommand.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = startDate;
						da.SelectCommand.Parameters.Add("@StopDate", System.Data.SqlDbType.DateTime).Value = stopDate;
						da.Fill(dt);
					} catch (SqlException sqlE) {
						Log.Warning(sqlE.Message);
						dt.Dispose();
						dt = null;
					}
				}
			}
			return dt;
		}

		/// <summary>
		/// Has the same shape as LoadOtherData, but fills the reconciled-events table from its own
		/// procedure.
		/// </summary>
		public garsaTraDataSet.RawEventsReconciledDataTable LoadForReconciled(bool lastNameFirst, Guid employeeGUID, DateTime startDate, DateTime stopDate) {
			garsaTraDataSet.RawEventsReconciledDataTable dt = new garsaTraDataSet.RawEventsReconciledDataTable();
			const string procedureName = "usp_RawEventsGetReconciled";
			using (SqlConnection cn = new SqlConnection(_Connection)) {
				using (SqlDataAdapter da = new SqlDataAdapter(procedureName, cn)) {
					try {
						da.SelectCommand.CommandType = CommandType.StoredProcedure;
						da.SelectCommand.Parameters.Add("@LastNameFirst", System.Data.SqlDbType.Bit).Value = lastNameFirst;
						da.SelectCommand.Parameters.Add("@EmployeeGUID", System.Data.SqlDbType.UniqueIdentifier).Value = employeeGUID;
						da.SelectCommand.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = startDate;
						da.SelectCommand.Parameters.Add("@StopDate", System.Data.SqlDbType.DateTime).Value = stopDate;
						da.Fill(dt);
					} catch (SqlException sqlE) {
						Log.Warning(sqlE.Message);
						dt.Dispose();
						dt = null;
					}
				}
			}
			return dt;
		}

		/// <summary>
		/// Unlike the loaders above, this one logs a SqlException and rethrows it instead of
		/// returning null. The finally block disposes the adapter and connection on both paths.
		/// </summary>
		public garsaTraDataSet.RawEventsDataTable LoadBySessionGUID(Guid sessionGUID, bool lastNameFirst)
		{
			SqlConnection cn = new SqlConnection(_Connection);
			SqlDataAdapter da = new SqlDataAdapter();
			garsaTraDataSet.RawEventsDataTable dt = new garsaTraDataSet.RawEventsDataTable();

			try
			{
				da.SelectCommand = new SqlCommand("usp_RawEventsGetBySessionGUID", cn);
				da.SelectCommand.CommandType = CommandType.StoredProcedure;
				da.SelectCommand.Parameters.Add("@SessionGUID", System.Data.SqlDbType.VarChar, 36).Value = sessionGUID.ToString();
				da.SelectCommand.Parameters.Add("@LastNameFirst", System.Data.SqlDbType.Bit).Value = lastNameFirst;
				da.Fill(dt);
			}
			catch (SqlException sqlE)
			{
				Log.Warning(sqlE.Message);
				dt.Dispose();
				dt = null;
				throw sqlE;
			}
			finally
			{
				da.Dispose();
				da = null;
				cn.Dispose();
				cn = null;
			}
			return dt;
		}

		public garsaTraDataSet.RawEventsDataTable Load(int ImportStatus)
		{
			// Passes null for both optional arguments, so neither @EndDate nor
			// @TransposeActivityGUID is sent.
			return Load(ImportStatus, null, null);
		}

		public garsaTraDataSet.RawEventsDataTable Load(int ImportStatus, DateTime? EndDate, bool? TransposeActivityGUID)
		{
			SqlConnection cn = new SqlConnection(_Connection);
			SqlDataAdapter da = new SqlDataAdapter();
			garsaTraDataSet.RawEventsDataTable dt = new garsaTraDataSet.RawEventsDataTable();

			try
			{
				da.SelectCommand = new SqlCommand("usp_RawEventsGet", cn);
				da.SelectCommand.CommandType = CommandType.StoredProcedure;
				da.SelectCommand.CommandTimeout = 240;
				da.SelectCommand.Parameters.Add("@ImportStatus", System.Data.SqlDbType.SmallInt).Value = ImportStatus;

				// Optional parameters are added only when supplied. A null leaves the parameter
				// off entirely rather than sending SQL NULL.
				if (EndDate != null)
					da.SelectCommand.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = EndDate;

				if (TransposeActivityGUID != null)
					da.SelectCommand.Parameters.Add("@TransposeActivityGUID", System.Data.SqlDbType.Bit).Value = TransposeActivityGUID;

				da.Fill(dt);
			}
			catch (Exception ex)
			{
				// Any exception is logged at information level, and the table is disposed before
				// the exception is rethrown, so no partial table reaches the caller.
				Log.Information(ex.Message);
				dt.Dispose();
				dt = null;
				throw ex;
			}
			finally
			{
				da.Dispose();
				da = null;
				cn.Dispose();
				cn = null;
			}
			return dt;
		}

		/// <summary>
		/// Runs the delete-by-import-status procedure with a 240-second timeout on a connection
		/// built from Connections.CurrentConnection. Errors are logged and rethrown.
		/// </summary>
		public void Delete(int ImportStatus, DateTime EndDate)
		{
			SqlConnection cn = new SqlConnection(_Connection);
			garsaTraDataSet.RawEventsDataTable dt = new garsaTraDataSet.RawEventsDataTable();

			try
			{
				using (cn = new SqlConnection(Connections.CurrentConnection))
				{
					cn.Open();

					using (SqlCommand cm = new SqlCommand("usp_RawEventsDeleteByImportStatus", cn))
					{
						cm.CommandTimeout = 240;

						cm.CommandType = CommandType.StoredProcedure;

						cm.Parameters.Add("@ImportStatus", System.Data.SqlDbType.Int).Value = ImportStatus;

						cm.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = EndDate;

						cm.ExecuteNonQuery();

					}
				}
			}
			catch (Exception ex)
			{
				Log.Information(ex.Message);
				throw ex;
			}
		}

		/// <summary>
		/// Moves raw events from one import status to another through usp_RawEventsChangeImportStatus
		/// (up to EndDate when one is given).
		/// </summary>
		public void ChangeImportStatus(int From, int To, bool IgnoreError, DateTime? EndDate = null)
		{
			using (SqlConnection cn = new SqlConnection(_Connection))
			using (SqlCommand cm = new SqlCommand("usp_RawEventsChangeImportStatus", cn))
			{
				cm.CommandTimeout = 240;
				cm.CommandType = CommandType.StoredProcedure;
				cm.Parameters.Add("@FromImportStatus", SqlDbType.SmallInt).Value = From;
				cm.Parameters.Add("@ToImportStatus", SqlDbType.SmallInt).Value = To;
				cm.Parameters.Add("@IgnoreError", SqlDbType.Bit).Value = IgnoreError;
				if (EndDate != null)
					cm.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = EndDate;
				// The connection is opened only after all parameters are set. Exceptions are not
				// caught here; the using blocks close the connection as they propagate.
				cn.Open();
				cm.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Runs the duplicates-truncate procedure with the default command timeout. Errors are
		/// logged and rethrown.
		/// </summary>
		public void DeleteDuplicates()
		{
			SqlConnection cn = new SqlConnection(_Connection);

			try
			{
				using (cn = new SqlConnection(Connections.CurrentConnection))
				{
					cn.Open();

					using (SqlCommand cm = new SqlCommand("usp_RawEventsDuplicatesTruncate", cn))
					{
						cm.CommandType = CommandType.StoredProcedure;

						cm.ExecuteNonQuery();

					}
				}

			}
			catch (Exception ex)
			{
				Log.Information(ex.Message);
				throw ex;
			}
		}
		
		/// <summary>
		/// Saves a typed table in one transaction. Added rows go through usp_RawEventsInsert and
		/// Modified rows through usp_RawEventsUpdate, and each parameter takes its value from its
		/// SourceColumn in the row being saved. If any row fails, the transaction is rolled back
		/// and the exception rethrown.
		/// </summary>
		public void Update(garsaTraDataSet.RawEventsDataTable dt)
		{
			SqlConnection cn = new SqlConnection(_Connection);
			SqlDataAdapter da = new SqlDataAdapter();
			SqlTransaction tran = null;

			try
			{
				cn.Open();
				tran = cn.BeginTransaction();

				// Both commands are created with the transaction, because the connection already
				// has one pending and SqlClient refuses to run unenlisted commands on it.
				da.InsertCommand = new SqlCommand("usp_RawEventsInsert", cn, tran);
				da.InsertCommand.CommandType = CommandType.StoredProcedure;
				da.InsertCommand.Prepare();
				da.InsertCommand.Parameters.Add("@RawEventsGUID", System.Data.SqlDbType.VarChar, 36).SourceColumn = "RawEventsGUID";
				da.InsertCommand.Parameters.Add("@SessionGUID", System.Data.SqlDbType.VarChar, 36).SourceColumn = "SessionGUID";
				da.InsertCommand.Parameters.Add("@ClockSerialNumber", System.Data.SqlDbType.NVarChar, 50,"ClockSerialNumber");
				da.InsertCommand.Parameters.Add("@KeytabSerialNumber", System.Data.SqlDbType.VarChar, 36).SourceColumn = "KeytabSerialNumber";
				da.InsertCommand.Parameters.Add("@TouchDate", System.Data.SqlDbType.DateTime).SourceColumn = "TouchDate";
				da.InsertCommand.Parameters.Add("@RawEventsTypeID", System.Data.SqlDbType.SmallInt).SourceColumn = "RawEventsTypeID";
				da.InsertCommand.Parameters.Add("@ActivityGUID", System.Data.SqlDbType.NVarChar, 100, "ActivityGUID");

				da.UpdateCommand = new SqlCommand("usp_RawEventsUpdate", cn, tran);
				da.UpdateCommand.CommandType = CommandType.StoredProcedure;
				da.UpdateCommand.Prepare();
				// The update sends only ImportID, Error and ImportStatus, so changes to other
				// columns of a modified row never reach the procedure.
				da.UpdateCommand.Parameters.Add("@ImportID", System.Data.SqlDbType.BigInt).SourceColumn = "ImportID";
				da.UpdateCommand.Parameters.Add("@Error", System.Data.SqlDbType.SmallInt).SourceColumn = "Error";
				da.UpdateCommand.Parameters.Add("@ImportStatus", System.Data.SqlDbType.SmallInt).SourceColumn = "ImportStatus";

				da.Update(dt);

				tran.Commit();

			}
			catch (Exception e)
			{
				Log.Warning(e.Message);
				// tran is still null if Open or BeginTransaction failed, and in that case there is
				// nothing to roll back.
				if (tran != null) {
					tran.Rollback();
				}
				throw e;
			}
			finally
			{
				tran = null;
				da.Dispose();
				da = null;
				cn.Dispose();
				cn = null;
			}
		}
		
		/// <summary>
		/// Reads only the first row of the affected-count procedure into an ArchiveAffectedCount.
		/// If no row comes back, the object is returned as its constructor left it. Count columns
		/// are read with GetInt64, so they must be bigint, and a NULL in any column read here
		/// throws. Errors are logged and rethrown.
		/// </summary>
		public static ArchiveAffectedCount RawEventsAffectedCount(DateTime EndDate)
		{
			ArchiveAffectedCount aaC = new ArchiveAffectedCount();
			try
			{
				using (SqlConnection cn = new SqlConnection(Connections.CurrentConnection))
				{
					using (SqlCommand cm = new SqlCommand("[usp_RawEventsGetAffectedCount]", cn))
					{
						cn.Open();
						cm.CommandType = CommandType.StoredProcedure;
						cm.CommandTimeout = 180;
						cm.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = EndDate;
						SqlDataReader dr = cm.ExecuteReader();

						if (dr.Read())
						{
							aaC.RawEvents = dr.GetInt64(dr.GetOrdinal("RawEvents"));
							aaC.DataSize = dr.GetInt64(dr.GetOrdinal("DataSize"));
							aaC.JCNetHistory = dr.GetInt64(dr.GetOrdinal("JCNetHistory"));
							aaC.RawDuplicates = dr.GetInt64(dr.GetOrdinal("RawDuplicates"));
							aaC.OldestRawEventDate = dr.GetDateTime(dr.GetOrdinal("OldestRawEventDate"));

						}

					}

					return aaC;

				}
			}
			catch (Exception ex)
			{
				Log.Information(ex.Message);
				throw ex;
			}
		}
	}
}
