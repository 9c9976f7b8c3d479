/*
 * Writes one on/off flag for an employee and work date through usp_EmployeeWorkDateFlagUpsert. The
 * connection string is read once, when the object is constructed.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class EmployeeWorkDateFlag
    {
        private string _Connection = "";

        public EmployeeWorkDateFlag()
        {
            _Connection = Connections.CurrentConnection;
        }

        public void Update(Guid employeeGUID, DateTime workDate, bool flag)
        {
            using (SqlConnection cn = new SqlConnection(_Connection))
            {
                using (SqlCommand cm = new SqlCommand("usp_EmployeeWorkDateFlagUpsert", cn))
                {
                    cn.Open();
                    cm.CommandType = CommandType.StoredProcedure;
                    // The GUID is sent as its 36-character hyphenated text, which exactly fills
                    // the VarChar(36) parameter.
                    cm.Parameters.Add("@EmployeeGUID", SqlDbType.VarChar, 36).Value = employeeGUID.ToString();
                    cm.Parameters.Add("@WorkDate", SqlDbType.DateTime).Value = workDate;
                    cm.Parameters.Add("@Flag", SqlDbType.Bit).Value = flag;

                    cm.ExecuteNonQuery();
                }
            }
        }
    }
}
