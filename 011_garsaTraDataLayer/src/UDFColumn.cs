/*
 * Writes one user-defined field value for an entity through
 * usp_UserDefinedFieldDataUpdateByEntityType. The static command builders return a parameter set
 * bound to row columns, for use by an adapter. Add and Update reuse that set for a single direct
 * call by filling the parameters by name. Insert and update share one procedure, so the same call
 * serves both paths.
 */
using System;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
	public class UDFColumn
	{
		private string _Connection = "";

		#region Constructor
		public UDFColumn()
		{
			_Connection = Connections.CurrentConnection;
		}
		#endregion

		#region Command Objects

     	/// <summary>
     	/// Returns the update command, so an adapter runs the same procedure for added and for
     	/// modified rows.
     	/// </summary>
     	public static System.Data.SqlClient.SqlCommand InsertCommand(System.Data.SqlClient.SqlConnection conn)
        {
            return (UpdateCommand(conn));
        }

        public static System.Data.SqlClient.SqlCommand UpdateCommand(System.Data.SqlClient.SqlConnection conn)
        {
            System.Data.SqlClient.SqlCommand Command = new System.Data.SqlClient.SqlCommand("usp_UserDefinedFieldDataUpdateByEntityType", conn);

            Command.CommandType = System.Data.CommandType.StoredProcedure;
            Command.Parameters.Add("@EntityGUID", System.Data.SqlDbType.UniqueIdentifier).SourceColumn = "GUID";
            Command.Parameters.Add("@EntityTypeID", System.Data.SqlDbType.Int).SourceColumn = "EntityTypeID";
            Command.Parameters.Add("@UDFGUID", System.Data.SqlDbType.UniqueIdentifier).SourceColumn = "UDFGUID";
            Command.Parameters.Add("@UDFValuesGUID", System.Data.SqlDbType.UniqueIdentifier).SourceColumn = "UDFValuesGUID";
            // The value is mapped from the Value column with a limit of 500 characters, while the
            // entity GUID comes from a column named GUID.
            Command.Parameters.Add("@Data", System.Data.SqlDbType.NVarChar, 500, "Value");
            return (Command);
        }

		public void Add(string EntityGUID, string UDFGUID, string Value, UDFEntityType UDFEntityType, string UDFValuesGUID)
		{
			Update(EntityGUID, UDFGUID, Value, UDFEntityType, UDFValuesGUID);
		}

		public void Update(string EntityGUID, string UDFGUID, string Value, UDFEntityType UDFEntityType, string UDFValuesGUID)
		{
			// The connection and command are disposed in the finally block whichever way the call
			// ends.
			System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_Connection);
			System.Data.SqlClient.SqlCommand Command = null;
			try
			{
				Command = InsertCommand(conn);
				conn.Open();
				// Throws FormatException on a malformed GUID string; that lands in the general
				// catch below and is logged, then rethrown.
				Command.Parameters["@EntityGUID"].Value = new Guid(EntityGUID);
				Command.Parameters["@EntityTypeID"].Value = (int)UDFEntityType;
				Command.Parameters["@UDFGUID"].Value = new Guid(UDFGUID);
				// Passed as a string into a UniqueIdentifier parameter and converted only when the
				// command runs, so a malformed value fails at execution rather than here.
				Command.Parameters["@UDFValuesGUID"].Value = UDFValuesGUID;
				Command.Parameters["@Data"].Value = Value;
				Command.ExecuteNonQuery();
			}
			catch (System.Data.SqlClient.SqlException ex)
			{
				Log.Warning(ex.Message);
				// Matched on the message text in any letter case. A unique-key violation becomes
				// DuplicateRecordFound, and because a throw inside a catch skips the sibling catch
				// below, it is not logged as an error there.
				if (ex.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
				{
					throw new DuplicateRecordFound();
				}
				else
				{
					throw ex;
				}

			}
			catch (Exception ex)
			{
				// Non-SQL errors are logged and passed on to the caller.
				Log.Error("", ex);
				throw;
			}
			finally
			{
				if (Command != null)
				{
					Command.Dispose();
					Command = null;
				}
				conn.Dispose();
				conn = null;
			}
		}
        
		#endregion
	}
}
