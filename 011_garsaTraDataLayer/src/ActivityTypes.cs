/*
 * Loads every activity type through usp_ActivityTypeGet, which takes no parameters, into a new
 * typed table. Any failure disposes the table, is logged and is rethrown, and the connection and
 * adapter are released in every case.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
	public class ActivityTypes : System.IDisposable
	{
		#region Members

		private string _Connection = "";

		#endregion

		#region Constructors

		public ActivityTypes()
		{
			_Connection = Connections.CurrentConnection;
		}

		/// <summary>
		/// Returns an empty table with the activity type schema, so callers can build rows without
		/// a query.
		/// </summary>
		public static garsaTraDataSet.ActivityTypeDataTable NewDataTable()
		{
			garsaTraDataSet.ActivityTypeDataTable dt = new garsaTraDataSet.ActivityTypeDataTable();
			return dt;
		}

		#endregion

		#region Public Methods

		public garsaTraDataSet.ActivityTypeDataTable Load()
		{
			garsaTraDataSet.ActivityTypeDataTable dt = new garsaTraDataSet.ActivityTypeDataTable();
			SqlConnection conn = new SqlConnection(_Connection);
			SqlDataAdapter adapter = new SqlDataAdapter();

			try
			{
				adapter.SelectCommand = new SqlCommand("usp_ActivityTypeGet", conn);
				adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				adapter.Fill(dt);
			}
			catch (System.Exception ex)
			{
				Log.Warning(ex.Message);
				// The partly filled table is discarded so that a failed load never returns data.
				dt.Dispose();
				dt = null;
				throw ex;
			}
			finally
			{
				adapter.Dispose();
				adapter = null;
				conn.Dispose();
				conn = null;
			}
			return dt;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Holds no resources; Load releases its own connection and adapter.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion
	}
}
