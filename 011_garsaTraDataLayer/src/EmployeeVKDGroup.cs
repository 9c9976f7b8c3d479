/*
 * Maps links between employees and VKD groups to three stored procedures. The static factories
 * build insert, update and delete commands whose parameters carry SourceColumn names matching the
 * row's columns. Add, Update and Delete each build a fresh command on a new connection, set the
 * parameters by name from the row or from the arguments, and run it once. Add and Update turn a
 * unique-key violation into DuplicateRecordFound. Any other SqlException is rethrown.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace garsaTra.DataLayer
{
	public class EmployeeVKDGroup
    {
        
		public EmployeeVKDGroup()
		{
		}
        
        /// <summary>
        /// Returns the command with the given connection attached but not opened. The caller owns
        /// the command and disposes it, as Add does with using.
        /// </summary>
        public static SqlCommand InsertCommand(SqlConnection conn)
		{
			SqlCommand cmd = new SqlCommand("usp_VKDGroupEmployeeInsert", conn);
	        cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.Add("@VKDGroupGUID", SqlDbType.UniqueIdentifier).SourceColumn = "VKDGroupGUID";	
			cmd.Parameters.Add("@EmployeeGUID", SqlDbType.UniqueIdentifier).SourceColumn = "EmployeeGUID";	
			cmd.Parameters.Add("@DeviceSerialNumber", SqlDbType.BigInt).SourceColumn = "DeviceSerialNumber";	
			cmd.Parameters.Add("@ModelNumber", SqlDbType.SmallInt).SourceColumn = "ModelNumber";	
			return cmd;
		}
        
		public static SqlCommand UpdateCommand(SqlConnection conn)
		{
			SqlCommand cmd = new SqlCommand("usp_VKDGroupEmployeeUpdate", conn);
	        cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.Add("@VKDGroupGUID", SqlDbType.UniqueIdentifier).SourceColumn = "VKDGroupGUID";	
			cmd.Parameters.Add("@EmployeeGUID", SqlDbType.UniqueIdentifier).SourceColumn = "EmployeeGUID";	
			cmd.Parameters.Add("@DeviceSerialNumber", SqlDbType.BigInt).SourceColumn = "DeviceSerialNumber";	
			cmd.Parameters.Add("@ModelNumber", SqlDbType.SmallInt).SourceColumn = "ModelNumber";	
			return cmd;
		}
        
		/// <summary>
		/// A link is identified by the two GUIDs alone, so the delete sends neither the serial
		/// number nor the model number.
		/// </summary>
		public static SqlCommand DeleteCommand(SqlConnection conn)
		{
			SqlCommand cmd = new SqlCommand("usp_VKDGroupEmployeeDelete", conn);
	        cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.Add("@VKDGroupGUID", SqlDbType.UniqueIdentifier).SourceColumn = "VKDGroupGUID";	
			cmd.Parameters.Add("@EmployeeGUID", SqlDbType.UniqueIdentifier).SourceColumn = "EmployeeGUID";	
			return cmd;
		}
        
		public void Add(VKDDataSet.EmployeeVKDGroupRow dr)
		{
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                try
                {
                    using (SqlCommand cmd = InsertCommand(conn))
                    {
                        conn.Open();
                        // Parameters are looked up by name. If a name here differs from the one
                        // added in InsertCommand, the indexer throws IndexOutOfRangeException
                        // before anything runs.
                        cmd.Parameters["@VKDGroupGUID"].Value = dr.VKDGroupGUID;
                        cmd.Parameters["@EmployeeGUID"].Value = dr.EmployeeGUID;
                        cmd.Parameters["@DeviceSerialNumber"].Value = dr.DeviceSerialNumber;
                        cmd.Parameters["@ModelNumber"].Value = dr.ModelNumber;
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (SqlException e)
                {
                    garsaTra.Logging.Log.Warning(e.Message);
                    // The match is made on the upper-cased message text, so it depends on the
                    // server's wording. For example, "Violation of UNIQUE KEY constraint 'UQ_x'"
                    // becomes DuplicateRecordFound, while any other SqlException, including a
                    // primary-key violation, is rethrown.
                    if (e.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                    {
                        throw new garsaTra.Common.DuplicateRecordFound();
                    }
                    else
                    {
                        throw e;
                    }
                }
            }
		}
        
		public void Update(VKDDataSet.EmployeeVKDGroupRow dr)
		{
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                try
                {
                    using (SqlCommand cmd = UpdateCommand(conn))
                    {
                        conn.Open();
                        // Update sends the same four values as Add. The stored procedure decides
                        // which stored link these values change.
                        cmd.Parameters["@VKDGroupGUID"].Value = dr.VKDGroupGUID;
                        cmd.Parameters["@EmployeeGUID"].Value = dr.EmployeeGUID;
                        cmd.Parameters["@DeviceSerialNumber"].Value = dr.DeviceSerialNumber;
                        cmd.Parameters["@ModelNumber"].Value = dr.ModelNumber;
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (SqlException e)
                {
                    garsaTra.Logging.Log.Warning(e.Message);
                    if (e.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                    {
                        throw new garsaTra.Common.DuplicateRecordFound();
                    }
                    else
                    {
                        throw e;
                    }
                }
            }
		}
        
		public void Delete(Guid VKDGroupGUID, Guid employeeGUID)
		{
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlCommand comd = EmployeeVKDGroup.DeleteCommand(conn))
                {
                    conn.Open();
                    comd.Parameters["@VKDGroupGUID"].Value = VKDGroupGUID;
                    comd.Parameters["@EmployeeGUID"].Value = employeeGUID;
                    // Delete maps no exceptions, so any SqlException reaches the caller unchanged.
                    // The affected-row count is ignored, so deleting a link that does not exist
                    // raises no error here.
                    comd.ExecuteNonQuery();
                }
            }
		}
	}
}
