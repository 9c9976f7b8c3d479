/*
 * Saves one mapped value for an entity through a single stored procedure that both inserts and
 * updates. Because of that, InsertCommand returns the update command and Add forwards to Update.
 * The static factory binds its parameters to the source columns GUID, MappedColumnGUID, Value and
 * UDFEntityTypeID, so a data adapter can reuse it, as MappingColumns does.
 */
namespace garsaTra.DataLayer
{
	using System;

	using System.Data;
	using System.Data.SqlClient;

	/// <summary>
	/// Summary description for MappedColumn.
	/// </summary>
	public class MappedColumn
	{
		private string _Connection = "";

		public MappedColumn()
		{
			_Connection = Connections.CurrentConnection;
		}


		// This SP is a combo UPDATE and INSERT
		public static SqlCommand InsertCommand (SqlConnection conn)
		{
			// The procedure handles both cases, so an adapter's insert and update use the same
			// command.
			return UpdateCommand(conn);
		}

		public static SqlCommand UpdateCommand (SqlConnection conn)
		{
			SqlCommand cmd = new SqlCommand("usp_AccountLinxMappedDataUpdate", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.Add("@EntityGUID", SqlDbType.VarChar, 36).SourceColumn = "GUID";
			cmd.Parameters.Add("@MappedColumnGUID", SqlDbType.VarChar, 36).SourceColumn = "MappedColumnGUID";
			cmd.Parameters.Add("@Value", SqlDbType.NVarChar, 200).SourceColumn = "Value";
			cmd.Parameters.Add("@UDFEntityTypeID", SqlDbType.Int, 1).SourceColumn = "UDFEntityTypeID";

			return cmd;
		}

		public void Add(Guid EntityGUID, string MappedColumnGUID, string Value, garsaTra.Common.UDFEntityType UDFEntityType)
		{
			this.Update(EntityGUID, MappedColumnGUID, Value, UDFEntityType);
		}

		public void Update(Guid EntityGUID, string MappedColumnGUID, string Value, garsaTra.Common.UDFEntityType UDFEntityType)
		{
			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlCommand add = null;

			try
			{
				// Create the insert command
				add = MappedColumn.InsertCommand(myConnection);

				// Open the connection and execute the query
				myConnection.Open();
				add.Parameters["@EntityGUID"].Value = EntityGUID.ToString();
				add.Parameters["@MappedColumnGUID"].Value = MappedColumnGUID;
				add.Parameters["@Value"].Value = Value;
				// The enum is sent as its underlying int value.
				add.Parameters["@UDFEntityTypeID"].Value = (int)UDFEntityType;

				add.ExecuteNonQuery();
			}
			catch (SqlException sqlErr)
			{
				garsaTra.Logging.Log.Warning( sqlErr.Message );
				// The message is upper-cased so the match ignores case, and a unique-key violation
				// becomes DuplicateRecordFound. Any other SqlException is rethrown, and exceptions
				// that are not SqlExceptions pass through without being logged.
				if (sqlErr.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
				{
					throw new garsaTra.Common.DuplicateRecordFound();
				}
				else
				{
					throw sqlErr;
				}
			}
			finally
			{
				if (add != null)
				{
					add.Dispose();
					add = null;
				}
				// The connection is disposed whether the call succeeded or threw.
				myConnection.Dispose();
				myConnection = null;
			}
		}

	}
}
