/*
 * Loads UDF entity types through usp_UDFEntityTypeGet and looks up one type's abbreviation through
 * a second procedure. Both use the Connection string inherited from the base class, and each call
 * opens its own connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
	public class UDFEntityTypes : DataLayerPluralsBase<udfDataSet.UDFEntityTypeDataTable>, IDisposable
	{
		private int _udfEntityTypeID = -1;

		public UDFEntityTypes()
			: base("usp_UDFEntityTypeGet")
		{
		}

		public udfDataSet.UDFEntityTypeDataTable LoadSelectionList()
		{
			_udfEntityTypeID = 0;
            // Passes true to @AddNone.
            return	GetEntityTypes(true);
		}

		#region SubClasses
		private udfDataSet.UDFEntityTypeDataTable GetEntityTypes(bool AddNone)
		{
			udfDataSet.UDFEntityTypeDataTable	lDataTable	= new udfDataSet.UDFEntityTypeDataTable();
            using (SqlConnection lConn = new SqlConnection(Connection))
			{
					using (SqlDataAdapter lAdapter = new SqlDataAdapter())
					{
						lAdapter.SelectCommand = new SqlCommand("usp_UDFEntityTypeGet", lConn);
						lAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                        // Allows up to 180 seconds for the query. Fill opens and closes lConn
                        // itself, so no Open call is needed.
                        lAdapter.SelectCommand.CommandTimeout = 180;
                        lAdapter.SelectCommand.Parameters.Add("@UDFEntityTypeID", SqlDbType.Int).Value = _udfEntityTypeID;
                        lAdapter.SelectCommand.Parameters.Add("@AddNone", SqlDbType.Bit).Value			= AddNone;
                        lAdapter.Fill(lDataTable);
					}
			}
			return lDataTable;
		}
		
		public string GetEntityTypeAbbreviation(garsaTra.Common.UDFEntityType UDFEntityType)
		{
			string	lRetVal	= string.Empty;
            using (SqlConnection lConn = new SqlConnection(Connection))
			{
				using (SqlCommand lCmd = new SqlCommand("usp_UDFEntityTypeGetAbbreviation", lConn))
				{
					lConn.Open();
					lCmd.CommandType = CommandType.StoredProcedure;
					lCmd.Parameters.Add("@UDFEntityTypeID", SqlDbType.Int).Value	= (int)UDFEntityType;
					// Convert.ToString turns a null or DBNull scalar into string.Empty, so this
					// method never returns null.
					lRetVal	= Convert.ToString(lCmd.ExecuteScalar());
				}
			}
			return lRetVal;
		}

		#endregion
        public void Dispose()
        {
        }
    }
}
