/*
 * Loads UDF data rows for a group and entity type by passing two parameters to the base class's
 * usp_UDFEntityDataGet query.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
	public class UDFEntityValues : DataLayerPluralsBase<udfDataSet.UDFDataDataTable>
	{
		public UDFEntityValues()
			: base("usp_UDFEntityDataGet")
		{
		}

		public udfDataSet.UDFDataDataTable Load(Guid UDFGroupGuid, int UDFEntityTypeID)
		{
			return	base.Load(GetParameters(UDFGroupGuid, UDFEntityTypeID));
		}

		/// <summary>
		/// Expects at least two arguments: the group GUID, then the entity type id. Because each
		/// element is typed object, the (string, object) SqlParameter constructor is chosen even
		/// when the value is 0.
		/// </summary>
		public override List<SqlParameter> GetParameters(params object[] parameters)
		{
			return new List<SqlParameter>() 
			{ 
				new SqlParameter("@UDFGroupGUID",	parameters[0]) { SqlDbType = SqlDbType.UniqueIdentifier }, 
				new SqlParameter("@UDFEntityTypeID",parameters[1])
			};
		}
	}
}
