/*
 * Inserts one serial number record through usp_SerialNumberInsert. A duplicate-key failure is
 * turned into a DuplicateRecordFound exception so callers can tell it apart from other SQL errors.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
	public class SerialNumber
	{
		string _connection = string.Empty;

		public SerialNumber()
		{
			_connection = Connections.CurrentConnection;
		}

		/// <summary>
		/// Static and bound to column names through SourceColumn, so the same command can also
		/// serve as a data adapter's InsertCommand. It does not open the connection.
		/// </summary>
		public static SqlCommand InsertCommand(SqlConnection conn)
		{
			SqlCommand cmd = new SqlCommand("usp_SerialNumberInsert", conn)
			{
				CommandType = CommandType.StoredProcedure,
				Parameters =
				{
					{ "@SerialNumber",SqlDbType.VarChar, 150, "SerialNumber" },
					{ "@Application",SqlDbType.VarChar, 50, "Application" },
				}
			};
			// This Add overload takes no source column, so SourceColumn is assigned on the
			// returned parameter.
			cmd.Parameters.Add("@Users", SqlDbType.SmallInt).SourceColumn = "Users";
			cmd.Parameters.Add("@Hash", SqlDbType.VarChar, 100, "Hash");
			cmd.Parameters.Add("@Sequence", SqlDbType.Int).SourceColumn = "Sequence";
			return cmd;
		}

		public void Add(string serialNumber, string application, int users, string hash, int sequence)
		{
			using (SqlConnection conn = new SqlConnection(_connection))
			{
				using (SqlCommand cmd = InsertCommand(conn))
				{
					cmd.Parameters["@SerialNumber"].Value = serialNumber;
					cmd.Parameters["@Application"].Value = application;
					// The int value is sent into a SmallInt parameter; a value outside the
					// SmallInt range fails when the command executes.
					cmd.Parameters["@Users"].Value = users;
					cmd.Parameters["@Hash"].Value = hash;
					cmd.Parameters["@Sequence"].Value = sequence;

					conn.Open();
					try
					{
						cmd.ExecuteNonQuery();
					}
					catch (SqlException sexc)
					{
						Log.Warning(sexc.Message);
						// Detects duplicates by matching the upper-cased message text rather than
						// an error number. Every other SqlException is logged as a warning and
						// rethrown.
						if (sexc.Message.ToUpper().IndexOf("DUPLICATE KEY ROW") != -1)
						{
							throw new garsaTra.Common.DuplicateRecordFound();
						}
						throw sexc;
					}
				}
			}
		}
	}
}
