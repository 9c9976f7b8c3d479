/*
 * Reads and writes an employee's fingerprint records through two stored procedures, and each call
 * uses its own connection. Load returns an untyped DataTable whose columns are whatever
 * usp_EmployeeBiometricsGet returns. Upsert sends one fingerprint's employee and fingerprint
 * GUIDs, finger number, template bytes and device name to usp_EmployeeBiometricsUpsert in a single
 * non-query call.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class EmployeeBiometrics
    {
        public DataTable Load(Guid EmployeeGUID)
        {
            DataTable dt = new DataTable();

            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_EmployeeBiometricsGet", conn))
                {
                    da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    da.SelectCommand.Parameters.Add("@EmployeeGUID", SqlDbType.UniqueIdentifier).Value = EmployeeGUID;
                    da.Fill(dt);
                }
            }
            return dt;
        }

        public void Upsert(Guid EmployeeGUID, Guid FingerprintGUID, Int32 Finger, Byte[] Fingerprint, string DeviceName)
        {
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_EmployeeBiometricsUpsert", conn))
                {
                    conn.Open();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@EmployeeGUID", SqlDbType.UniqueIdentifier).Value = EmployeeGUID;
                    cmd.Parameters.Add("@FingerprintGUID", SqlDbType.UniqueIdentifier).Value = FingerprintGUID;
                    cmd.Parameters.Add("@Finger", SqlDbType.Int).Value = Finger;
                    // VarBinary and VarChar parameters are added without a size, so SqlClient
                    // takes the size from the assigned value, such as the byte array's length.
                    cmd.Parameters.Add("@Fingerprint", SqlDbType.VarBinary).Value = Fingerprint;
                    cmd.Parameters.Add("@DeviceName", SqlDbType.VarChar).Value = DeviceName;
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
