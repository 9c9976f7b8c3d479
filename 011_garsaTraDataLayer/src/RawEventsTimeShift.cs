/*
 * Shifts raw event times from one start time to a new start time by calling two stored procedures.
 * Load fills a typed table from usp_RawEventsTimeShift, and Update runs
 * usp_RawEventsTimeShiftUpdate inside a serializable transaction. Both methods send the same
 * start, new start and XML list of checked raw events. Each call opens its own connection from the
 * connection string captured when the object is constructed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
	public class RawEventsTimeShift
	{
		/// <summary>
		/// Holds Connections.CurrentConnection as it was at construction, so a later change to that
		/// value does not affect this instance.
		/// </summary>
		string _connection = string.Empty;

		public RawEventsTimeShift()
		{
			_connection = Connections.CurrentConnection;
		}

		/// <summary>
		/// No explicit Open here: the adapter opens the connection for Fill and closes it again
		/// afterwards.
		/// </summary>
		public garsaTraDataSet.RawEventsTimeShiftDataTable Load(bool lastNameFirst, Guid sessionGUID, DateTime start, DateTime newStart, string checkedRawEventsXML)
		{
			garsaTraDataSet.RawEventsTimeShiftDataTable dt = new garsaTraDataSet.RawEventsTimeShiftDataTable();

			using (SqlConnection conn = new SqlConnection(_connection))
			{
				using (SqlDataAdapter da = new SqlDataAdapter("usp_RawEventsTimeShift", conn))
				{
					// Allows 180 seconds for the shift query.
					da.SelectCommand.CommandTimeout = 180;
					da.SelectCommand.CommandType = CommandType.StoredProcedure;
					da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = lastNameFirst;
					// The GUID is sent as text; its default ToString form is exactly 36
					// characters, which fits VarChar(36).
					da.SelectCommand.Parameters.Add("@SessionGUID", SqlDbType.VarChar, 36).Value = sessionGUID.ToString();
					da.SelectCommand.Parameters.Add("@Start", SqlDbType.DateTime).Value = start;
					da.SelectCommand.Parameters.Add("@NewStart", SqlDbType.DateTime).Value = newStart;
					da.SelectCommand.Parameters.Add("@XML", SqlDbType.Text).Value = checkedRawEventsXML;
					da.Fill(dt);
				}
			}
			return dt;
		}

		public void Update(DateTime start, DateTime newStart, string checkedRawEvents)
		{
			using (SqlConnection conn = new SqlConnection(_connection))
			{
				conn.Open();
				// Serializable isolation keeps what the procedure reads locked until Commit or
				// Rollback, so concurrent writers cannot change those rows partway through the
				// shift.
				using (SqlTransaction trn = conn.BeginTransaction(IsolationLevel.Serializable))
				{
					try
					{
						using (SqlCommand cmd = new SqlCommand("usp_RawEventsTimeShiftUpdate", conn, trn))
						{
							cmd.CommandTimeout = (60 * 10); // 10 minutes
							cmd.CommandType = CommandType.StoredProcedure;
							cmd.Parameters.Add("@Start", SqlDbType.DateTime).Value = start;
							cmd.Parameters.Add("@NewStart", SqlDbType.DateTime).Value = newStart;
							cmd.Parameters.Add("@XML", SqlDbType.Text).Value = checkedRawEvents;
							cmd.ExecuteNonQuery();
							// Commit is reached only after ExecuteNonQuery returns without
							// throwing.
							trn.Commit();
							return;
						}
					}
					catch (SqlException sexc)
					{
						// Only SqlException is rolled back explicitly; any other exception leaves
						// the uncommitted transaction to be rolled back when the using block
						// disposes it.
						trn.Rollback();
						Log.Error(sexc.Message, sexc);
						throw sexc;
					}
				}
			}
		}
	}
}
