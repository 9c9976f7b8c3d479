/*
 * Reads and writes name/value settings and checks a synchronization flag, all through stored
 * procedures. The connection is either Connections.CurrentConnection or, with the second
 * constructor, a string built from server, database and credential parts, which lets the same
 * calls target another database.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
	public class Settings
	{
		private string _Connection = "";

		public Settings()
		{
			_Connection = Connections.CurrentConnection;
		}

		/// <summary>
		/// Builds a connection string from parts, using SQL login when sqlAuth is true and Windows
		/// authentication otherwise. A blank app name falls back to garsaTra, and the login timeout
		/// is 60 seconds.
		/// </summary>
		public Settings(string server, string database, string userID, string password, bool sqlAuth, string connectionApp)
		{
			if (sqlAuth)
			{
				_Connection = "Server=" + server + ";Database=" + database + ";UID=" + userID + ";PWD=" + password;
			}
			else
			{
				_Connection = "Server=" + server + ";Database=" + database + ";Trusted_Connection=true";
			}
			// For example, server db1, database gt, sqlAuth false and app "  " give
			// Server=db1;Database=gt;Trusted_Connection=true;Application Name=garsaTra;Connection
			// Timeout=60;.
			_Connection += ";Application Name=" + (connectionApp.Trim().Length == 0 ? "garsaTra" : connectionApp.Trim()) + ";Connection Timeout=60;";
		}

		/// <summary>
		/// Returns true only when the procedure's return value is exactly 1. Any exception is
		/// logged and the method returns false.
		/// </summary>
		public bool SyncCompleteAndNotRunning()
		{
			bool rtn = false;
			try
			{
				using (SqlConnection cnn = new SqlConnection(_Connection))
				{
					using (SqlCommand cmd = new SqlCommand("usp_SettingsGetSyncComplete", cnn))
					{
						cnn.Open();
						cmd.CommandType = CommandType.StoredProcedure;
						// A ReturnValue-direction parameter receives the procedure's RETURN status
						// once ExecuteNonQuery completes.
						cmd.Parameters.Add("@RtnValue", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
						cmd.ExecuteNonQuery();
						rtn = ((int)cmd.Parameters["@RtnValue"].Value) == 1;
					}
				}
			}
			catch (Exception exc)
			{
				Logging.Log.Information("CanSynchronize: {0}", exc.Message);
			}
			return rtn;
		}


		public garsaTraDataSet.SettingsDataTable Load(string Name)
		{
			SqlConnection sqlConnection = new SqlConnection(_Connection);
			SqlDataAdapter sqlAdapter = new SqlDataAdapter();
			garsaTraDataSet.SettingsDataTable dataTable = new garsaTraDataSet.SettingsDataTable();

			try
			{
				sqlAdapter.SelectCommand = new SqlCommand("usp_SettingsGet", sqlConnection);
				sqlAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				sqlAdapter.SelectCommand.CommandTimeout = 180;
				// Names can be up to 500 characters here, while the insert and update commands
				// size @Name at 50.
				sqlAdapter.SelectCommand.Parameters.Add("@Name", SqlDbType.VarChar, 500).Value = Name;
				sqlAdapter.Fill(dataTable);
			}
			catch (Exception exc)
			{
				Logging.Log.Warning(exc.Message);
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

		public garsaTraDataSet.SettingsDataTable Load()
		{
			// Passes an empty name; how that filters is decided inside usp_SettingsGet.
			return Load("");
		}

		/// <summary>
		/// Added rows go through usp_SettingsInsert and modified rows through usp_SettingsUpdate,
		/// both on the same connection, which the adapter opens and closes. Deleted rows have no
		/// command, so Update throws if it meets one. Unlike Load, a failure here leaves the
		/// caller's table undisposed.
		/// </summary>
		public void Update(garsaTraDataSet.SettingsDataTable dt)
		{
			SqlConnection sqlConnection = new SqlConnection(_Connection);
			SqlDataAdapter sqlAdapter = new SqlDataAdapter();

			try
			{
				sqlAdapter.InsertCommand = new SqlCommand("usp_SettingsInsert", sqlConnection);
				sqlAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
				// Both write commands allow 240 seconds.
				sqlAdapter.InsertCommand.CommandTimeout = 240;
				sqlAdapter.UpdateCommand = new SqlCommand("usp_SettingsUpdate", sqlConnection);
				sqlAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
				sqlAdapter.UpdateCommand.CommandTimeout = 240;
				sqlAdapter.InsertCommand.Parameters.Add("@Name", SqlDbType.VarChar, 50, "Name");
				sqlAdapter.InsertCommand.Parameters.Add("@Value", SqlDbType.VarChar, 500, "Value");
				sqlAdapter.UpdateCommand.Parameters.Add("@Name", SqlDbType.VarChar, 50, "Name");
				sqlAdapter.UpdateCommand.Parameters.Add("@Value", SqlDbType.VarChar, 500, "Value");
				sqlAdapter.Update(dt);
			}
			catch (Exception exc)
			{
				Logging.Log.Information(exc.Message);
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
	}
}
