/*
 * Wraps the time-record stored procedures in one class. Loaders fill typed TimeRecordDataTable
 * instances, void methods run reset, export and assignment procedures, and static helpers build or
 * run adapters that write row changes back. Instance methods mostly use the connection string
 * captured at construction, while UpdateAwaRecord and the static helpers read
 * Connections.CurrentConnection at call time. Most calls open and dispose their own connection
 * inside the method. ProcessPolicies instead hands its adapter and unopened connection to the
 * caller, who fills rows, edits overtime fields and calls Update.
 */
using System;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
	public class TimeRecords
	{
		/// <summary>
		/// Set once in the constructor, so a later change to Connections.CurrentConnection does not
		/// reach the methods of an existing instance that read this field.
		/// </summary>
		private string _Connection = string.Empty;

		public TimeRecords()
		{
			_Connection = Connections.CurrentConnection;
		}

		public static garsaTraDataSet.TimeRecordDataTable NewDataTable()
		{
			return (new garsaTraDataSet.TimeRecordDataTable());
		}

		/// <summary>
		/// Site-scoped load through GetTimeRecordsAWA. It returns null rather than throwing when
		/// the query fails, so callers must check for null.
		/// </summary>
		public garsaTraDataSet.TimeRecordDataTable LoadAwa(bool LastNameFirst, Guid siteGUID, DateTime StartDate, DateTime StopDate, bool incomplete)
		{
			garsaTraDataSet.TimeRecordDataTable DataTable = this.GetTimeRecordsAWA(LastNameFirst, siteGUID, StartDate, StopDate, incomplete);
			return (DataTable);
		}

		/// <summary>
		/// Shortcut that sends Guid.Empty as the employee and Incomplete true to GetTimeRecords;
		/// like the other loaders it returns null when the fill fails.
		/// </summary>
		public garsaTraDataSet.TimeRecordDataTable Load(bool LastNameFirst, DateTime StartDate, DateTime StopDate)
		{
			Guid EmployeeGUID = Guid.Empty;
			bool Incomplete = true;
			garsaTraDataSet.TimeRecordDataTable DataTable = this.GetTimeRecords(LastNameFirst, EmployeeGUID, StartDate, StopDate, Incomplete);
			return (DataTable);
		}

		/// <summary>
		/// Same path as the shortcut overload, but the caller chooses the employee and the
		/// incomplete flag.
		/// </summary>
		public garsaTraDataSet.TimeRecordDataTable Load(bool LastNameFirst, Guid EmployeeGUID, DateTime StartDate, DateTime StopDate, bool incomplete)
		{
			garsaTraDataSet.TimeRecordDataTable DataTable = this.GetTimeRecords(LastNameFirst, EmployeeGUID, StartDate, StopDate, incomplete);
			return (DataTable);
		}

		/// <summary>
		/// The employees, StartDate and StopDate arguments are sent with hours left unreset.
		/// Unlike the other loaders, failures propagate instead of returning null.
		/// </summary>
		public garsaTraDataSet.TimeRecordDataTable LoadPolicyProcessing(System.Xml.XmlDocument employees, DateTime StartDate, DateTime StopDate)
		{
			garsaTraDataSet.TimeRecordDataTable DataTable = new garsaTraDataSet.TimeRecordDataTable();
			// There is no explicit Open here: Fill opens the closed connection itself and closes
			// it again when done.
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_Connection))
			{
				using (System.Data.SqlClient.SqlDataAdapter Adapt = new System.Data.SqlClient.SqlDataAdapter("usp_TimeRecordsPolicyGet", conn))
				{
					Adapt.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
					Adapt.SelectCommand.CommandTimeout = 180;
					// InnerXml of an XmlDocument is its whole markup, for example an employees
					// root with employee children as ProcessPolicies counts them. A null document
					// throws NullReferenceException here, before any database work.
					Adapt.SelectCommand.Parameters.Add("@EmployeeXML", System.Data.SqlDbType.Text).Value = employees.InnerXml;
					Adapt.SelectCommand.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = StartDate;
					Adapt.SelectCommand.Parameters.Add("@StopDate", System.Data.SqlDbType.DateTime).Value = StopDate;
					Adapt.SelectCommand.Parameters.Add("@ResetHours", System.Data.SqlDbType.Bit).Value = false;
					Adapt.Fill(DataTable);
				}
			}
			return (DataTable);
		}

		public void Reset(System.Xml.XmlDocument employees, DateTime startDate, DateTime stopDate, Boolean resetTime)
		{
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_Connection))
			{
				using (System.Data.SqlClient.SqlCommand Command = new System.Data.SqlClient.SqlCommand("usp_TimeRecordsReset", conn))
				{
					// ExecuteNonQuery, unlike Fill, needs a connection that is already open, so it
					// is opened first; the using blocks close it even if execution throws.
					conn.Open();
					Command.CommandType = System.Data.CommandType.StoredProcedure;
					Command.CommandTimeout = 180;
					Command.Parameters.Add("@EmployeeXML", System.Data.SqlDbType.Text).Value = employees.InnerXml;
					Command.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = startDate;
					Command.Parameters.Add("@StopDate", System.Data.SqlDbType.DateTime).Value = stopDate;
					Command.Parameters.Add("@ResetTime", System.Data.SqlDbType.Bit).Value = resetTime;
					Command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Same shape as Reset but without a reset flag; it calls the policy-status reset
		/// procedure.
		/// </summary>
		public void ResetPolicyStatus(System.Xml.XmlDocument employees, DateTime startDate, DateTime stopDate)
		{
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_Connection))
			{
				using (System.Data.SqlClient.SqlCommand Command = new System.Data.SqlClient.SqlCommand("usp_TimeRecordsPolicyStatusReset", conn))
				{
					conn.Open();
					Command.CommandType = System.Data.CommandType.StoredProcedure;
					Command.CommandTimeout = 180;
					Command.Parameters.Add("@EmployeeXML", System.Data.SqlDbType.Text).Value = employees.InnerXml;
					Command.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = startDate;
					Command.Parameters.Add("@StopDate", System.Data.SqlDbType.DateTime).Value = stopDate;
					Command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Records one export run in a single call: the employee set, export metadata, exporter and
		/// exported-records XML all go to usp_TimeRecordsExportSet together.
		/// </summary>
		public void ResetExported(System.Xml.XmlDocument employees,
								  string name,
								  string description,
								  int exportTypeID,
								  DateTime startDate,
								  DateTime stopDate,
								  Guid ExporterGUID,
								  System.Xml.XmlDocument ExportedRecords,
								  string User)
		{
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_Connection))
			{
				using (System.Data.SqlClient.SqlCommand Command = new System.Data.SqlClient.SqlCommand("usp_TimeRecordsExportSet", conn))
				{
					conn.Open();
					Command.CommandType = System.Data.CommandType.StoredProcedure;
					Command.CommandTimeout = 180;
					Command.Parameters.Add("@EmployeeXML", System.Data.SqlDbType.Text).Value = employees.InnerXml;
					// The sizes cap the strings: SqlClient truncates longer input, so a
					// 200-character name reaches the server as its first 160 characters.
					// Description is capped at 512 and user at 50.
					Command.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 160).Value = name;
					Command.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar, 512).Value = description;
					Command.Parameters.Add("@ExportTypeID", System.Data.SqlDbType.Int).Value = exportTypeID;
					Command.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = startDate;
					Command.Parameters.Add("@StopDate", System.Data.SqlDbType.DateTime).Value = stopDate;
					Command.Parameters.Add("@ExporterGUID", System.Data.SqlDbType.UniqueIdentifier).Value = ExporterGUID;
					Command.Parameters.Add("@ExportedRecordsXML", System.Data.SqlDbType.Text).Value = ExportedRecords.InnerXml;
					Command.Parameters.Add("@User", System.Data.SqlDbType.NVarChar, 50).Value = User;
					Command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Removes an AWA assignment by its GUID; AddWithValue infers UniqueIdentifier from the
		/// Guid argument.
		/// </summary>
		public void RemoveAwaAssignment(Guid FieldRecordDataTypeItemGuid)
		{ 
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_Connection))
			{
				using (System.Data.SqlClient.SqlCommand Command = new System.Data.SqlClient.SqlCommand("usp_TimeRecordsRemoveAwaAssignment", conn))
				{
					conn.Open();
					Command.CommandType = System.Data.CommandType.StoredProcedure;
					Command.CommandTimeout = 180;
					Command.Parameters.AddWithValue("@FieldRecordDataTypeItemGuid", FieldRecordDataTypeItemGuid);
					Command.ExecuteNonQuery();
				}
			}
		}


		/// <summary>
		/// Date-range-only reset: no employee XML is sent, so the range is the only filter this
		/// method passes.
		/// </summary>
		public void ResetReconciled(DateTime startDate, DateTime stopDate)
		{
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_Connection))
			{
				using (System.Data.SqlClient.SqlCommand Command = new System.Data.SqlClient.SqlCommand("usp_TimeRecordsReconciledReset", conn))
				{
					conn.Open();
					Command.CommandType = System.Data.CommandType.StoredProcedure;
					Command.CommandTimeout = 180;
					Command.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = startDate;
					Command.Parameters.Add("@StopDate", System.Data.SqlDbType.DateTime).Value = stopDate;
					Command.ExecuteNonQuery();
				}
			}
		}

		public Guid UpdateAwaRecord(Guid AwaValueDataTypeItemGUID, Guid AwaDataTypeItemGuid, Guid TimeRecordGUID, Guid EmployeeGUID, int DeviceTypeID, string DeviceName)
		{
			Guid ret = Guid.Empty;
			// Reads the connection at call time instead of using the _Connection field captured in
			// the constructor.
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(Connections.CurrentConnection))
			{
				using (System.Data.SqlClient.SqlCommand Command = new System.Data.SqlClient.SqlCommand("usp_TimeRecordsUpdateAWA", conn))
				{
					conn.Open();
					Command.CommandType = System.Data.CommandType.StoredProcedure;
					Command.Parameters.AddWithValue("@AwaValueDataTypeItemGUID", AwaValueDataTypeItemGUID);
					Command.Parameters.AddWithValue("@AwaDataTypeItemGUID", AwaDataTypeItemGuid);
					Command.Parameters.AddWithValue("@TimeRecordGUID", TimeRecordGUID);
					Command.Parameters.AddWithValue("@ByGUID", EmployeeGUID);
					Command.Parameters.AddWithValue("@DeviceTypeID", DeviceTypeID);
					Command.Parameters.AddWithValue("@DeviceName", DeviceName);
					// Seeding the parameter with Guid.Empty makes SqlClient infer UniqueIdentifier
					// as the output type.
					System.Data.SqlClient.SqlParameter retGUID = new System.Data.SqlClient.SqlParameter("@retGUID", System.Guid.Empty);
					retGUID.Direction = System.Data.ParameterDirection.Output;
					Command.Parameters.Add(retGUID);
					Command.ExecuteNonQuery();
					// Output values are available only after execution. The cast requires the
					// procedure to set a non-null GUID, because a DBNull value would throw
					// InvalidCastException.
					ret = (Guid)retGUID.Value;
				}
			}
			return (ret);
		}

		/// <summary>
		/// Builds but does not run an adapter for policy processing. The caller fills a table
		/// through the select procedure, changes Regular, OT1, OT2 and PolicyStatus, then calls
		/// Update to write each modified row through usp_TimeRecordUpdateOvertime. The caller is
		/// left holding both the adapter and its connection to dispose.
		/// </summary>
		public static System.Data.SqlClient.SqlDataAdapter ProcessPolicies(System.Xml.XmlDocument employees, DateTime StartDate, DateTime StopDate, Boolean ResetHours)
		{
			// The begin and end log lines bracket only the building of the adapter, because no
			// query runs here. The count covers employee elements under an employees root, so a
			// document with another root logs zero but is still sent unchanged.
			Log.Information("+++Begin ProcessPolicies StartDate: {0}, StopDate: {1}, Number of Employees: {2}",
							StartDate,
							StopDate,
							employees.SelectNodes("employees/employee").Count);
			Log.Verbose("Employees XML: {0}", employees.OuterXml);
			
			// Left closed on purpose: Fill and Update each open a closed connection and close it
			// again after the call.
			System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(Connections.CurrentConnection);
			System.Data.SqlClient.SqlDataAdapter Adapt = new System.Data.SqlClient.SqlDataAdapter("usp_TimeRecordsPolicyGet", conn);
			Adapt.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
			Adapt.SelectCommand.CommandTimeout = 180;
			Adapt.SelectCommand.Parameters.Add("@EmployeeXML", System.Data.SqlDbType.Text).Value = employees.InnerXml;
			Adapt.SelectCommand.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = StartDate;
			Adapt.SelectCommand.Parameters.Add("@StopDate", System.Data.SqlDbType.DateTime).Value = StopDate;
			// Unlike LoadPolicyProcessing, which always sends false, this flag comes from the
			// caller.
			Adapt.SelectCommand.Parameters.Add("@ResetHours", System.Data.SqlDbType.Bit).Value = ResetHours;
			// Only an update command is set, so rows passed to Update must be modified ones. Added
			// or deleted rows have no command and make Update throw.
			Adapt.UpdateCommand = new System.Data.SqlClient.SqlCommand("usp_TimeRecordUpdateOvertime", conn);
			Adapt.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			Adapt.UpdateCommand.CommandTimeout = 180;
			// Each parameter takes its value from the named column of the row being written. The
			// GUID goes as text of up to 36 characters, which is the length of a Guid's hyphenated
			// string form.
			Adapt.UpdateCommand.Parameters.Add("@TimeRecordGUID", System.Data.SqlDbType.VarChar, 36, "TimeRecordGUID");
			Adapt.UpdateCommand.Parameters.Add("@Regular", System.Data.SqlDbType.Decimal).SourceColumn = "Regular";
			Adapt.UpdateCommand.Parameters.Add("@OT1", System.Data.SqlDbType.Decimal).SourceColumn = "OT1";
			Adapt.UpdateCommand.Parameters.Add("@OT2", System.Data.SqlDbType.Decimal).SourceColumn = "OT2";
			Adapt.UpdateCommand.Parameters.Add("@PolicyStatus", System.Data.SqlDbType.BigInt).SourceColumn = "PolicyStatus";
			Log.Information("---End ProcessPolicies");
			return (Adapt);
		}

		/// <summary>
		/// Writes the Reconciled column of each modified row back through
		/// usp_TimeRecordUpdateReconciled. The select text is empty because only the update command
		/// is used, and Update opens the connection itself. Failures propagate to the caller.
		/// </summary>
		public static void UpdateReconciledStatus(garsaTraDataSet.TimeRecordDataTable DataTable)
		{
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(Connections.CurrentConnection))
			{
				using (System.Data.SqlClient.SqlDataAdapter Adapt = new System.Data.SqlClient.SqlDataAdapter("", conn))
				{
					Adapt.UpdateCommand = new System.Data.SqlClient.SqlCommand("usp_TimeRecordUpdateReconciled", conn);
					Adapt.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
					Adapt.UpdateCommand.CommandTimeout = 180;
					Adapt.UpdateCommand.Parameters.Add("@TimeRecordGUID", System.Data.SqlDbType.VarChar).SourceColumn = "TimeRecordGUID";
					Adapt.UpdateCommand.Parameters.Add("@Reconciled", System.Data.SqlDbType.BigInt).SourceColumn = "Reconciled";
					Adapt.Update(DataTable);
				}
			}
		}

		public static void UpdateExportedStatus(garsaTraDataSet.TimeRecordDataTable DataTable)
		{
		}

		/// <summary>
		/// Shared by both Load overloads. Any failure during the fill is logged as a warning, the
		/// partly filled table is disposed, and null is returned instead of an exception.
		/// </summary>
		private garsaTraDataSet.TimeRecordDataTable GetTimeRecords(bool lastNameFirst, Guid employeeGuid, DateTime startDate, DateTime stopDate, bool incomplete)
		{
			garsaTraDataSet.TimeRecordDataTable DataTable = new garsaTraDataSet.TimeRecordDataTable();
			// The checks only log and never stop the query, so it runs whatever they find.
			DateParameterCheck(startDate);
			DateParameterCheck(stopDate);
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_Connection))
			{
				using (System.Data.SqlClient.SqlDataAdapter Adapt = new System.Data.SqlClient.SqlDataAdapter("usp_TimeRecordsGet", conn))
				{
					try
					{
						Adapt.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
						// 240 seconds, longer than the 180 used by the other procedures in this
						// class.
						Adapt.SelectCommand.CommandTimeout = 240;
						Adapt.SelectCommand.Parameters.Add("@LastNameFirst", System.Data.SqlDbType.Bit).Value = lastNameFirst;
						// Guid.ToString gives the 36-character hyphenated form, which fits the
						// VarChar(36) parameter.
						Adapt.SelectCommand.Parameters.Add("@EmployeeGUID", System.Data.SqlDbType.VarChar, 36).Value = employeeGuid.ToString();
						Adapt.SelectCommand.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = startDate;
						Adapt.SelectCommand.Parameters.Add("@StopDate", System.Data.SqlDbType.DateTime).Value = stopDate;
						Adapt.SelectCommand.Parameters.Add("@Incomplete", System.Data.SqlDbType.BigInt).Value = incomplete;
						Adapt.Fill(DataTable);
					}
					catch (Exception ex)
					{
						Log.Warning(ex.Message);
						DataTable.Dispose();
						DataTable = null;
					}
				}
			}
			return (DataTable);
		}

		/// <summary>
		/// Logs an error carrying the current stack trace when the date's formatted text is empty.
		/// It does not throw, so the query still runs.
		/// </summary>
		private void DateParameterCheck(DateTime parameterDate)
		{
			if (String.IsNullOrEmpty(parameterDate.ToString("yy-MM-dd-yyyy")))
			{
				System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
				Log.Error("usp_TimeRecordsGet called with blank parameter", new Exception(String.Format("{0}:{1}", "usp_TimeRecordsGet called with blank parameter", stackTrace)));
			}
		}

		private garsaTraDataSet.TimeRecordDataTable GetTimeRecordsAWA(bool LastNameFirst, Guid SiteGUID, DateTime StartDate, DateTime StopDate, bool incomplete)
		{
			garsaTraDataSet.TimeRecordDataTable DataTable = new garsaTraDataSet.TimeRecordDataTable();
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_Connection))
			{
				using (System.Data.SqlClient.SqlDataAdapter Adapt = new System.Data.SqlClient.SqlDataAdapter("usp_TimeRecordsGetAWA", conn))
				{
					try
					{
						Adapt.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
						Adapt.SelectCommand.CommandTimeout = 240;
						Adapt.SelectCommand.Parameters.Add("@LastNameFirst", System.Data.SqlDbType.Bit).Value = LastNameFirst;
						Adapt.SelectCommand.Parameters.Add("@SiteGUID", System.Data.SqlDbType.VarChar, 36).Value = SiteGUID.ToString();
						Adapt.SelectCommand.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = StartDate;
						Adapt.SelectCommand.Parameters.Add("@StopDate", System.Data.SqlDbType.DateTime).Value = StopDate;
						Adapt.SelectCommand.Parameters.Add("@Incomplete", System.Data.SqlDbType.BigInt).Value = incomplete;
						Adapt.Fill(DataTable);
					}
					catch (Exception ex)
					{
						Log.Warning(ex.Message);
						DataTable.Dispose();
						DataTable = null;
					}
				}
			}
			return (DataTable);
		}

		/// <summary>
		/// Sends added, changed and deleted rows in one Update call, using the insert, update and
		/// delete commands TimeRecord builds for this connection.
		/// </summary>
		public void Update(garsaTraDataSet.TimeRecordDataTable dt)
		{
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_Connection))
			{
				using (System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter())
				{
					try
					{
						// With this set, a row whose command fails gets its RowError set and the
						// remaining rows are still sent. Per-row failures must therefore be read
						// from the table afterwards.
						da.ContinueUpdateOnError = true;
						da.InsertCommand = TimeRecord.InsertCommand(conn);
						da.UpdateCommand = TimeRecord.UpdateCommand(conn);
						da.DeleteCommand = TimeRecord.DeleteCommand(conn);
						da.Update(dt);
					}
					catch (Exception ex)
					{
						Log.Warning(ex.Message);
						dt.Dispose();
						dt = null;
					}
				}
			}
		}
	}
}
