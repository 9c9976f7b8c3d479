/*
 * Handles session data access: it loads session details, loads sessions up to an end date for
 * archiving, deletes them after archiving, batch-inserts sessions from a typed table, inserts a
 * session from XML, merges session XML into a document, and looks up a session's minimum and
 * maximum dates. The only state is the connection string captured at construction. Every method
 * opens and disposes its own connection. Dispose does nothing, so using-blocks around this type
 * release no resources.
 */
using System;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
	public class Sessions:IDisposable
	{
		private string _Connection = string.Empty;

		public Sessions()
		{
			_Connection = Connections.CurrentConnection;
		}

		/// <summary>
		/// Gives callers an empty SessionDetail table with the schema that Update expects.
		/// </summary>
		public static garsaTraDataSet.SessionDetailDataTable NewDataTable()
		{
			return new garsaTraDataSet.SessionDetailDataTable();
		}

		/// <summary>
		/// Disposal uses try/finally instead of using. On failure the partially filled table is
		/// disposed and the exception rethrown, so a caller never receives a partial table.
		/// </summary>
		public garsaTraDataSet.SessionDetailDataTable Load()
		{
			SqlConnection sqlConnection = new SqlConnection(_Connection);
			SqlDataAdapter sqlAdapter = new SqlDataAdapter();
			garsaTraDataSet.SessionDetailDataTable dataTable = new garsaTraDataSet.SessionDetailDataTable();

			try
			{
				sqlAdapter.SelectCommand = new SqlCommand("usp_SessionGetDetails", sqlConnection);
				sqlAdapter.SelectCommand.CommandTimeout = 180;
				sqlAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				sqlAdapter.Fill(dataTable);
			}
			catch (Exception exc)
			{
				Log.Information(exc.Message);
				dataTable.Dispose();
				dataTable = null;
				throw exc;
			}
			finally
			{
				sqlAdapter.Dispose();
				sqlAdapter = null;
				sqlConnection.Dispose();
				sqlConnection = null;
			}
			return dataTable;
		}

		public garsaTraDataSet.SessionDetailDataTable LoadForArchive(DateTime EndDate)
		{
			SqlConnection sqlConnection = new SqlConnection(_Connection);
			SqlDataAdapter sqlAdapter = new SqlDataAdapter();
			garsaTraDataSet.SessionDetailDataTable dataTable = new garsaTraDataSet.SessionDetailDataTable();

			try
			{
				// The bracketed procedure name is accepted as a stored procedure name.
				sqlAdapter.SelectCommand = new SqlCommand("[usp_SessionGetForArchive]", sqlConnection);
				sqlAdapter.SelectCommand.CommandTimeout = 180;
				sqlAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				sqlAdapter.SelectCommand.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = EndDate;
				sqlAdapter.Fill(dataTable);
			}
			catch (Exception exc)
			{
				Log.Information(exc.Message);
				dataTable.Dispose();
				dataTable = null;
				throw exc;
			}
			finally
			{
				sqlAdapter.Dispose();
				sqlAdapter = null;
				sqlConnection.Dispose();
				sqlConnection = null;
			}
			return dataTable;
		}

		/// <summary>
		/// Runs the deletion through a connection built from Connections.CurrentConnection at call
		/// time rather than _Connection. The adapter and connection created at the top are only
		/// disposed in finally.
		/// </summary>
		public garsaTraDataSet.SessionDetailDataTable DeleteAfterArchive(DateTime EndDate)
		{
			SqlConnection sqlConnection = new SqlConnection(_Connection);
			SqlDataAdapter sqlAdapter = new SqlDataAdapter();
			garsaTraDataSet.SessionDetailDataTable dataTable = new garsaTraDataSet.SessionDetailDataTable();

			try
			{
				using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand("usp_SessionDeleteAfterArchive", conn))
					{
						cmd.CommandTimeout = 180;
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = EndDate;
						cmd.ExecuteNonQuery();
					}
				}
			}
			catch (Exception exc)
			{
				Log.Information(exc.Message);
				dataTable.Dispose();
				dataTable = null;
				throw exc;
			}
			finally
			{
				sqlAdapter.Dispose();
				sqlAdapter = null;
				sqlConnection.Dispose();
				sqlConnection = null;
			}
			return dataTable;
		}

		/// <summary>
		/// Only an InsertCommand is configured, so the adapter can write rows in the Added state.
		/// Modified or deleted rows would make Update throw because it has no command for them.
		/// </summary>
		public void Update(garsaTraDataSet.SessionDetailDataTable dt)
		{
			SqlConnection sqlConnection = new SqlConnection(_Connection);
			SqlDataAdapter sqlAdapter = new SqlDataAdapter();

			try
			{
				sqlAdapter.InsertCommand = new SqlCommand("usp_SessionInsert", sqlConnection);
				sqlAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
				// The session GUID column is sent as VarChar(36) text.
				sqlAdapter.InsertCommand.Parameters.Add("@SessionGUID", SqlDbType.VarChar, 36, "SessionGUID");
				sqlAdapter.InsertCommand.Parameters.Add("@SessionDate", SqlDbType.DateTime).SourceColumn = "SessionDate";
				sqlAdapter.InsertCommand.Parameters.Add("@CollectorID", SqlDbType.NVarChar, 50, "CollectorID");
				sqlAdapter.InsertCommand.Parameters.Add("@CollectorType", SqlDbType.SmallInt).SourceColumn = "CollectorType";
				sqlAdapter.InsertCommand.Parameters.Add("@CollectorDate", SqlDbType.DateTime).SourceColumn = "CollectorDate";
				sqlAdapter.InsertCommand.Parameters.Add("@PCID", SqlDbType.NVarChar, 50, "PCID");
				sqlAdapter.InsertCommand.Parameters.Add("@PCDate", SqlDbType.DateTime).SourceColumn = "PCDate";
				sqlAdapter.InsertCommand.Parameters.Add("@ClockSerialNumber", SqlDbType.NVarChar, 50, "ClockSerialNumber");
				// The parameter name and the column name differ: @ClockDateTime is filled from the
				// ClockDate column.
				sqlAdapter.InsertCommand.Parameters.Add("@ClockDateTime", SqlDbType.DateTime).SourceColumn = "ClockDate";
				sqlAdapter.InsertCommand.Parameters.Add("@ClockVoltage", SqlDbType.SmallInt).SourceColumn = "ClockVoltage";
				sqlAdapter.InsertCommand.Parameters.Add("@ClockTypeID", SqlDbType.SmallInt).SourceColumn = "ClockTypeID";
				sqlAdapter.InsertCommand.Parameters.Add("@CreatedDate", SqlDbType.DateTime).SourceColumn = "CreatedDate";
				sqlAdapter.Update(dt);
			}
			catch (Exception exc)
			{
				Log.Information(exc.Message);
				// On failure the caller's table is disposed before the exception is rethrown, so
				// the caller must not reuse it.
				dt.Dispose();
				dt = null;
				throw exc;
			}
			finally
			{
				sqlAdapter.Dispose();
				sqlAdapter = null;
				sqlConnection.Dispose();
				sqlConnection = null;
			}
		}

		/// <summary>
		/// Reports failure as a false return instead of throwing; the exception is logged as an
		/// error. PCID and PCDate record the machine running this code and its local time.
		/// </summary>
		public bool ProcessXML(Guid packetGUID, Guid sessionGroupID, XmlNode session, string deviceID, short? DeviceVoltage)
		{
			bool rtn = true;
			try
			{
				using (SqlConnection cnn = new SqlConnection(_Connection))
				{
					using (SqlCommand cmd = new SqlCommand("usp_SessionInsertFromXML", cnn))
					{
						cnn.Open();
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.CommandTimeout = 3 * 60;
						// An empty packet GUID omits the parameter, so the procedure's default
						// applies.
						if (packetGUID != Guid.Empty)
						{
							cmd.Parameters.Add("@PacketGUID", SqlDbType.UniqueIdentifier).Value = packetGUID;
						}
						cmd.Parameters.Add("@SessionGroupID", SqlDbType.UniqueIdentifier).Value = sessionGroupID;
						cmd.Parameters.Add("@PCID", SqlDbType.NVarChar, 50).Value = Environment.MachineName;
						cmd.Parameters.Add("@PCDate", SqlDbType.DateTime).Value = DateTime.Now;
						// OuterXml includes the session element itself, not just its children.
						cmd.Parameters.Add("@SessionXML", SqlDbType.Xml).Value = session.OuterXml;
						cmd.Parameters.Add("@DeviceID", SqlDbType.VarChar, 255).Value = deviceID;
						// A null voltage omits the parameter rather than sending DBNull.
						if (DeviceVoltage != null)
						{
							cmd.Parameters.Add("@CollectorVoltage", SqlDbType.SmallInt).Value = (short)DeviceVoltage;
						}
						cmd.ExecuteNonQuery();
					}
				}
			}
			catch (Exception exc)
			{
				Log.Error(string.Empty, exc);
				rtn = false;
			}
			return rtn;
		}

		public void AddSessionXml(XmlDocument Doc, Guid SessionGUID)
		{
			SqlParameter sessionParameter = new SqlParameter("@EmailerSessionGUID", SqlDbType.VarChar, 36) { Value = SessionGUID.ToString() };
			// Sends the session GUID as a 36-character string under @EmailerSessionGUID. The merge
			// into Doc, using the procedure name and the two path strings, is done by
			// Common.MergeXmlTwoPacketSiglings.
			Common.MergeXmlTwoPacketSiglings(Doc, "usp_SessionsAndRawEventsGetXML", "/sessions", "/jobClockNET/packet", new SqlParameter[] { sessionParameter });
		}

		public void GetMinMaxDates(Guid SessionGUID, out DateTime StartDate, out DateTime StopDate)
		{
			// Sets the out values to zero ticks, the same as DateTime.MinValue, before the query
			// runs.
			StartDate = new DateTime(0);
			StopDate = new DateTime(0);
			using (SqlConnection cnn = new SqlConnection(_Connection))
			{
				using (SqlCommand cmd = new SqlCommand("usp_SessionGetMinMaxDates", cnn))
				{
					cmd.Connection = cnn;
					cmd.CommandTimeout = 180;
					cmd.CommandType = CommandType.StoredProcedure;
					cmd.Parameters.Add("@SessionGUID", SqlDbType.UniqueIdentifier).Value = SessionGUID;
					garsaTraDataSet.SessionMinMaxDatesDataTable dt = new garsaTraDataSet.SessionMinMaxDatesDataTable();
					using (SqlDataAdapter da = new SqlDataAdapter(cmd))
					{
						da.Fill(dt);
						// Reads only the first row; if the procedure returns no rows, Rows[0]
						// throws and the method exits with an exception.
						garsaTraDataSet.SessionMinMaxDatesRow row = dt.Rows[0] as garsaTraDataSet.SessionMinMaxDatesRow;
						StartDate = row.StartDate;
						StopDate = row.StopDate;
					}
				}
			}

		}

		/// <summary>
		/// Implemented explicitly, so Dispose is reachable only through an IDisposable reference,
		/// for example a using statement.
		/// </summary>
		void IDisposable.Dispose()
		{
		}
	}
}
