namespace garsaTra.DataLayer
{
	using System;
	using System.Data;
	using System.Data.SqlClient;

    /// <summary>
    /// This class is used to handle:
	///		The loading and saving of datarows to the database
    /// </summary>
	public class Keytabs : IDevices
	{
		#region Private Members
		/// <summary>
		/// These two fields are the filter that GetKeytab sends. Every Load overload resets both
		/// before querying.
		/// </summary>
		private Guid _KeytabGUID = System.Guid.Empty;
		private string m_strSerialNumber = "";
		#endregion

		private string _Connection = "";

		/// <summary>
		/// Because the filter lives in fields, two Load calls on the same instance at once would
		/// overwrite each other's filter.
		/// </summary>
		public Keytabs()
		{
			_Connection = Connections.CurrentConnection;
		}
		#region Public Load Methods

		public string Type
		{
			get
			{
				return "Keytab";
			}
		}

		public static garsaTraDataSet.DeviceDataTable NewDataTable()
		{
			return new garsaTraDataSet.DeviceDataTable();
		}

		/// <summary>
		/// This method is used to load all the information for all the devices into a single data table
		/// </summary>
		/// <returns></returns>
		public garsaTraDataSet.DeviceDataTable Load()
		{
			_KeytabGUID = System.Guid.Empty;
			m_strSerialNumber = "";
			return GetKeytab();
		}

		/// <summary>
		/// This method is used to load the information about a given device into a datatable
		/// </summary>
		/// <param name="Guid"></param>
		/// <returns></returns>
		public garsaTraDataSet.DeviceDataTable Load(System.Guid Guid)
		{
			_KeytabGUID = Guid;
			m_strSerialNumber = "";
			return GetKeytab();
		}

		/// <summary>
		/// This method is used to load the information about a given device into a datatable
		/// </summary>
		/// <param name="SerialNumber"></param>
		/// <returns></returns>
		public garsaTraDataSet.DeviceDataTable Load(string SerialNumber)
		{
			_KeytabGUID = System.Guid.Empty;
			m_strSerialNumber = SerialNumber;
			return GetKeytab();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Fill opens and closes the connection itself, so no Open call is needed here.
		/// </summary>
		private garsaTraDataSet.DeviceDataTable GetKeytab()
		{
			garsaTraDataSet.DeviceDataTable dtKeytab = new garsaTraDataSet.DeviceDataTable();
			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlDataAdapter myAdapter = new SqlDataAdapter();
			
			try
			{
				//Setup the select command
				myAdapter.SelectCommand = new SqlCommand("usp_KeytabGet",myConnection);
				myAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

				myAdapter.SelectCommand.Parameters.Add("@KeytabGUID", SqlDbType.VarChar, 36).Value = _KeytabGUID.ToString();
				myAdapter.SelectCommand.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = m_strSerialNumber;

                //Fill the datatable with the result
                myAdapter.Fill(dtKeytab);
				return dtKeytab;
			}
			catch (Exception ex)
			{
				garsaTra.Logging.Log.Warning( ex.Message );
				dtKeytab.Dispose();
				dtKeytab = null;
				throw ex;
			}
			finally
			{
				myAdapter.Dispose();
				myAdapter = null;
				
				myConnection.Dispose();
				myConnection = null;
			}
		}
		#endregion

		/// <summary>
		/// This method is used to save changes made to rows in a datatable
		/// </summary>
		/// <param name="dt"></param>
		public void Update(garsaTraDataSet.DeviceDataTable dt)
		{
			SqlConnection myConnection = new SqlConnection(_Connection);
			SqlDataAdapter myAdapter = new SqlDataAdapter();

			try
			{
				myAdapter.InsertCommand = Keytab.InsertCommand(myConnection);
				myAdapter.UpdateCommand = Keytab.UpdateCommand(myConnection);
				myAdapter.DeleteCommand = Keytab.DeleteCommand(myConnection);

				// The adapter picks the insert, update or delete command for each row by its
				// RowState, and it throws if any command fails.
				myAdapter.Update(dt);
			}
			catch (Exception ex)
			{
				garsaTra.Logging.Log.Warning( ex.Message );
				throw ex;
			}
			finally
			{
				myAdapter.Dispose();
				myAdapter = null;
				
				myConnection.Dispose();
				myConnection = null;
			}
		}
	}
}
