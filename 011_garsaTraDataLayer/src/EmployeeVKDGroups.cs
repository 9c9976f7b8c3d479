/*
 * Reads links between employees and VKD groups into a typed table. The rows come either for one
 * employee or for one device serial number, through two stored procedures, and both take a flag
 * for name order. Each call creates its own connection and leaves opening and closing it to Fill.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.DataLayer; 
using garsaTra.Common;

namespace garsaTra.DataLayer
{
	public class EmployeeVKDGroups
	{
        
		public VKDDataSet.EmployeeVKDGroupDataTable GetByEmployeeGUID(bool lastNameFirst, Guid employeeGUID)
		{
            VKDDataSet.EmployeeVKDGroupDataTable dtVKD = new VKDDataSet.EmployeeVKDGroupDataTable();
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_VKDGroupEmployeeGet", conn))
                {
                    da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    // The flag is passed through as a Bit. Any name formatting it controls happens
                    // inside the procedure.
                    da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = lastNameFirst;
                    da.SelectCommand.Parameters.Add("@EmployeeGUID", SqlDbType.UniqueIdentifier).Value = employeeGUID;
                    da.Fill(dtVKD);
                }
            }
            return dtVKD;
		}
        
		public VKDDataSet.EmployeeVKDGroupDataTable GetByDeviceSerialNumber(bool lastNameFirst, Int64 deviceSerialNumber)
		{
            VKDDataSet.EmployeeVKDGroupDataTable dtVKD = new VKDDataSet.EmployeeVKDGroupDataTable();
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_VKDGroupEmployeeGetByDeviceSerialNumber", conn))
                {
                    da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = lastNameFirst;
                    // The serial number is sent as an Int64 in a BigInt parameter, the same type
                    // EmployeeVKDGroup's commands use for DeviceSerialNumber.
                    da.SelectCommand.Parameters.Add("@DeviceSerialNumber", SqlDbType.BigInt).Value = deviceSerialNumber;
                    da.Fill(dtVKD);
                }
            }
            return dtVKD;
		}
	}
}
