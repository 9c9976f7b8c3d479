namespace garsaTra.DataLayer
{
	using System;

	using System.Data;
	using System.Data.SqlClient;

	/// <summary>
	/// Summary description for Keytab.
	/// </summary>
	public class Keytab : IDevice
	{

		private string _Connection = "";

		public Keytab ()
		{
			_Connection = Connections.CurrentConnection;
		}

		public string Type
		{
			get
			{
				return "Keytab";
			}
		}

		/// <summary>
		/// Builds the insert command for both callers. Each parameter carries a SourceColumn so
		/// that SqlDataAdapter.Update can fill it from a DeviceRow. Add sets the values by hand
		/// instead.
		/// </summary>
		public static SqlCommand InsertCommand (SqlConnection conn)
		{
			SqlCommand cmd = new SqlCommand("usp_KeytabInsert", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.Add("@KeytabGUID", SqlDbType.VarChar, 36).SourceColumn = "Guid";
			// This four-argument Add overload sets SourceColumn to "SerialNumber", the same as the
			// assignments on the other lines.
			cmd.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50,"SerialNumber");
			cmd.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";
			cmd.Parameters.Add("@TypeID", SqlDbType.SmallInt).SourceColumn = "TypeID";
			return cmd;
		}

		/// <summary>
		/// Takes the same parameters as the insert, in a different order. Stored procedure
		/// parameters are sent by name, so the order here does not have to match the procedure's
		/// declaration.
		/// </summary>
		public static SqlCommand UpdateCommand (SqlConnection conn)
		{
			SqlCommand cmd = new SqlCommand("usp_KeytabUpdate", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50, "SerialNumber");
			cmd.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";
			cmd.Parameters.Add("@KeytabGUID", SqlDbType.VarChar, 36).SourceColumn = "Guid";
			cmd.Parameters.Add("@TypeID", SqlDbType.SmallInt).SourceColumn = "TypeID";
			return cmd;
		}

		/// <summary>
		/// Keytabs.Update uses this for deleted rows, binding both Guid and SerialNumber from the
		/// row.
		/// </summary>
		public static SqlCommand DeleteCommand (SqlConnection conn)
		{
			SqlCommand cmd = new SqlCommand("usp_KeytabDelete", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.Add("@KeytabGUID", SqlDbType.VarChar, 36).SourceColumn = "Guid";
			cmd.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50, "SerialNumber");
			return cmd;
		}

		#region Insert, Update, Delete
		/// <summary>
		/// This is the method to call when adding a keytab to the database
		/// </summary>
		/// <param name="drRow"></param>
		public void Add(garsaTraDataSet.DeviceRow drRow)
		{
			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlCommand add = null;

			try
			{
				// Create the insert command
				add = Keytab.InsertCommand(myConnection);

				// Open the connection and execute the query
				myConnection.Open();
				add.Parameters["@KeytabGUID"].Value = drRow.GUID;
				add.Parameters["@SerialNumber"].Value = drRow.SerialNumber;
				add.Parameters["@Status"].Value = drRow.Status;
				add.Parameters["@TypeID"].Value = drRow.TypeID;
				add.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				// The error is logged as a warning and then thrown again, so callers still have to
				// handle it.
				garsaTra.Logging.Log.Warning( ex.Message );
				throw ex;
			}
			finally
			{
				// add stays null if InsertCommand threw, which is why it is checked before
				// Dispose.
				if (add != null)
				{
					add.Dispose();
					add = null;
				}
				myConnection.Dispose();
				myConnection = null;
			}
		}

		/// <summary>
		/// Use this method when updating a keytab
		/// </summary>
		/// <param name="drRow"></param>
		public void Update(garsaTraDataSet.DeviceRow drRow)
		{
			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlCommand update = null;

			try
			{
				// Create the update command
				update = Keytab.UpdateCommand(myConnection);

				// Open the connection and execute the command
				myConnection.Open();
				update.Parameters["@KeytabGUID"].Value = drRow.GUID;
				update.Parameters["@SerialNumber"].Value = drRow.SerialNumber;
				update.Parameters["@Status"].Value = drRow.Status;
				update.Parameters["@TypeID"].Value = drRow.TypeID;
				update.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				garsaTra.Logging.Log.Warning( ex.Message );
				throw ex;
			}
			finally
			{
				if (update != null)
				{
					update.Dispose();
					update = null;
				}
				myConnection.Dispose();
				myConnection = null;
			}
		}

		/// <summary>
		/// This is how you should delete a keytab
		/// </summary>
		/// <param name="Guid"></param>
		public void Delete(Guid Guid)
		{
			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlCommand delete = null;

			try
			{
				// Create the delete command
				delete = Keytab.DeleteCommand(myConnection);

				// Open the connection and execute the command
				myConnection.Open();
				delete.Parameters["@KeytabGUID"].Value = Guid.ToString();
				delete.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				garsaTra.Logging.Log.Warning( ex.Message );
				throw ex;
			}
			finally
			{
				if (delete != null)
				{
					delete.Dispose();
					delete = null;
				}
				myConnection.Dispose();
				myConnection = null;
			}
		}

		/// <summary>
		/// Use this to find out if this keytab is assigned to an activity
		/// </summary>
		/// <param name="SerialNumber"></param>
		/// <returns></returns>
		public bool IsAssigned(string SerialNumber)
		{
			// Stays false unless the procedure returns exactly 1.
			bool blnDeviceExists = false;

			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlCommand isAssigned = new SqlCommand("usp_KeytabIsAssigned",myConnection);

			try
			{
				// Open the connection
				myConnection.Open();

				// Set the command information
				isAssigned.CommandType = CommandType.StoredProcedure;
				isAssigned.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = SerialNumber;

				// Check the result. A value of one means the keytab is assigned
				if (Convert.ToInt32(isAssigned.ExecuteScalar()) == 1)
				{
					blnDeviceExists = true;
				}
			}
			catch (Exception ex)
			{
				garsaTra.Logging.Log.Warning( ex.Message );
				throw ex;
			}
			finally
			{
				isAssigned.Dispose();
				isAssigned = null;

				myConnection.Dispose();
				myConnection = null;
			}

			return blnDeviceExists;
		}

		/// <summary>
		/// Returns the current holder
		/// </summary>
		public Guid GetCurrentAssignmentInformation(string serialNumber, out string type, out Guid currentActivity, out DateTime issuedDate)
		{
			// These defaults are what the caller gets when the procedure returns no row:
			// Guid.Empty, an empty type string and DateTime(0), which is DateTime.MinValue.
			Guid gResult = System.Guid.Empty;
			type = string.Empty;
			currentActivity = Guid.Empty;
			issuedDate = new DateTime(0);

			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlCommand currentHolder = new SqlCommand("usp_KeytabGetCurrentAssignmentInformation", myConnection);
			SqlDataReader dr = null;

			try
			{
				// Open the connection
				myConnection.Open();

				// Set the command information
				currentHolder.CommandType = CommandType.StoredProcedure;
				currentHolder.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = serialNumber;

				// Execute the command
				dr = currentHolder.ExecuteReader();

				// Read the requested values
				if (dr.Read())
				{
					// The column order is fixed: 0 is the holder GUID, 1 the holder type, 2 the
					// activity GUID and 3 the issued date. GetGuid and GetString throw if the
					// column is NULL.
					gResult = dr.GetGuid(0);
					type = dr.GetString(1);
					currentActivity = dr.GetGuid(2);
					issuedDate = dr.GetDateTime(3);
				}

			}
			catch (Exception ex)
			{
				garsaTra.Logging.Log.Warning( ex.Message );
				throw ex;
			}
			finally
			{
				// The reader is not closed here. It is released when the connection is disposed
				// below.
				dr = null;

				currentHolder.Dispose();
				currentHolder = null;

				myConnection.Dispose();
				myConnection = null;
			}

			return gResult;
		}

		/// <summary>
		/// Gets the current holder.  This method is used to determine what an device is currently assigned to.
		/// </summary>
		/// <param name="SerialNumber"></param>
		/// <returns></returns>
		public Guid GetCurrentHolder(string SerialNumber, out string HolderType)
		{
			Guid gResult = System.Guid.Empty;
			HolderType = "";

			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlCommand currentHolder = new SqlCommand("usp_KeytabGetCurrentHolder", myConnection);
			SqlDataReader dr = null;

			try
			{
				// Open the connection
				myConnection.Open();

				// Set the command information
				currentHolder.CommandType = CommandType.StoredProcedure;
				currentHolder.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = SerialNumber;

				// Execute the command
				dr = currentHolder.ExecuteReader();

				// Assign the result to the out variables
				if (dr.Read())
				{
					// Column 0 must be a uniqueidentifier and column 1 a string, or these typed
					// getters throw.
					gResult = dr.GetGuid(0);
					HolderType = dr.GetString(1);
				}

			}
			catch (Exception ex)
			{
				garsaTra.Logging.Log.Warning( ex.Message );
				throw ex;
			}
			finally
			{
				dr = null;

				currentHolder.Dispose();
				currentHolder = null;

				myConnection.Dispose();
				myConnection = null;
			}

			// Return the GUID to the calling procedure
			return gResult;
		}

		public Guid GetCurrentActivity(string SerialNumber)
		{
			Guid gResult = System.Guid.Empty;

			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlCommand currentActivity = new SqlCommand("usp_KeytabGetCurrentActivity", myConnection);
			SqlDataReader dr = null;

			try
			{
				// Open the connection
				myConnection.Open();

				// Set the command information
				currentActivity.CommandType = CommandType.StoredProcedure;
				currentActivity.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = SerialNumber;

				// Execute the command
				dr = currentActivity.ExecuteReader();

				// Assign the result
				if (dr.Read())
				{
					// With no row, the result stays Guid.Empty.
					gResult = dr.GetGuid(0);
				}
			}
			catch (Exception ex)
			{
				garsaTra.Logging.Log.Warning( ex.Message );
				throw ex;
			}
			finally
			{
				dr = null;

				currentActivity.Dispose();
				currentActivity = null;

				myConnection.Dispose();
				myConnection = null;
			}

			return gResult;
		}
		#endregion

		/// <summary>
		/// This method is used to determine if a device with the given serial number has already been added.
		/// </summary>
		/// <param name="SerialNumber"></param>
		/// <returns></returns>
		public bool Exists(string SerialNumber)
		{
			bool blnDeviceExists = false;

			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlCommand deviceExists = new SqlCommand("usp_KeytabExists", myConnection);

			try
			{
				// Open the connection
				myConnection.Open();

				// Set the command information
				deviceExists.CommandType = CommandType.StoredProcedure;
				deviceExists.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = SerialNumber;

				// Check the result
				if (Convert.ToInt32(deviceExists.ExecuteScalar()) == 1)
				{
					blnDeviceExists = true;
				}
			}
			catch (Exception ex)
			{
				garsaTra.Logging.Log.Warning( ex.Message );
				throw ex;
			}
			finally
			{
				deviceExists.Dispose();
				deviceExists = null;

				myConnection.Dispose();
                myConnection = null;
			}

			return blnDeviceExists;
		}

		/// <summary>
		/// Determines whether the issued date sent is later than the existing issued date
		/// </summary>
		/// <remarks>
		/// usp_KeytabValidIssuedDate can return the following errors:
		///		garsaTra.Common.Enums.KeytabReturnCode.InvalidKeytab
		///		garsaTra.Common.Enums.KeytabReturnCode.IssuedDateIsOld
		/// </remarks>
		/// <param name="SerialNumber"></param>
		/// <param name="Issued"></param>
		/// <returns>Any of the values of Common.Enums.KeytabReturnCode</returns>
		public short ValidIssuedDate(string SerialNumber, DateTime Issued)
		{
			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlCommand cmd = new SqlCommand("usp_KeytabValidIssuedDate", myConnection);
			short returnCode = 0;

			try
			{
				myConnection.Open();
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Add("@SerialNumber",SqlDbType.NVarChar, 50).Value = SerialNumber;
				cmd.Parameters.Add("@IssuedDate",SqlDbType.DateTime).Value = Issued;
				// A null result converts to 0. The value is meant to be read as a
				// KeytabReturnCode.
				returnCode = Convert.ToInt16(cmd.ExecuteScalar());
			}
			catch(Exception ex)
			{
				garsaTra.Logging.Log.Error( ex.Message );
				throw ex;
			}
			finally
			{
				cmd.Dispose();
				cmd = null;

				myConnection.Dispose();
				myConnection = null;
			}

			return returnCode;
		}
		/// <summary>
		/// Gets the current issue date for a given serial number
		/// </summary>
		/// <param name="SerialNumber"></param>
		/// <returns></returns>
		public DateTime CurrentIssuedDate(string SerialNumber)
		{
			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlCommand cmd = new SqlCommand("usp_KeytabCurrentIssuedDate", myConnection);
			DateTime returnDate = new DateTime(0);

			try
			{
				myConnection.Open();
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Add("@SerialNumber",SqlDbType.NVarChar, 50).Value = SerialNumber;

				// Everything inside this block, the query included, falls back to DateTime(0) on
				// any failure. A NULL date and a failed call therefore look the same to the
				// caller.
				try
				{
					returnDate = Convert.ToDateTime(cmd.ExecuteScalar());
				}
				catch
				{
					returnDate = new DateTime(0);
				}
			}
			catch(Exception ex)
			{
				garsaTra.Logging.Log.Error( ex.Message );
				throw ex;
			}
			finally
			{
				cmd.Dispose();
				cmd = null;

				myConnection.Dispose();
				myConnection = null;
			}

			return returnDate;
		}

		/// <summary>
		///  returns true if the keytab is assigned to the holder sent.
		/// </summary>
		/// <param name="SerialNumber"></param>
		/// <param name="HolderGUID"></param>
		/// <returns></returns>
		public bool IsAssignedTo(string SerialNumber, Guid HolderGUID)
		{
			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlCommand cmd = new SqlCommand("usp_KeytabIsAssignedTo", myConnection);
			bool isAssignedTo = false;

			try
			{
				myConnection.Open();
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Add("@SerialNumber",SqlDbType.NVarChar, 50).Value = SerialNumber;
				// The holder GUID is sent as its 36-character hyphenated string, matching the
				// VarChar(36) size.
				cmd.Parameters.Add("@HolderGUID",SqlDbType.VarChar, 36).Value = HolderGUID.ToString();

				// Only a result of exactly 1 means assigned. A null or any other number means not.
				isAssignedTo = Convert.ToInt32(cmd.ExecuteScalar()) == 1;
			}
			catch(Exception ex)
			{
				garsaTra.Logging.Log.Error( ex.Message );
				throw ex;
			}
			finally
			{
				cmd.Dispose();
				cmd = null;

				myConnection.Dispose();
				myConnection = null;
			}

			return isAssignedTo;
		}
	}    
}
