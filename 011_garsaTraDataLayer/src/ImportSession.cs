/*
 * Records an import session's GUID, computer name, user name and date with one call to
 * usp_ImportSessionInsert, on a connection opened and closed within the call.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class ImportSession
    {
        public ImportSession()
        {
        }

        public static void Insert(Guid importSessionGUID, string computerName, string userName, DateTime date)
        {
            using (SqlConnection cn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlCommand cm = new SqlCommand("usp_ImportSessionInsert", cn))
                {
                    cn.Open();
                    cm.CommandType = CommandType.StoredProcedure;
                    // The session GUID goes as its 36-character hyphenated text. Computer and user
                    // names longer than 50 characters are cut to the parameter size.
                    cm.Parameters.Add("@ImportSessionGUID", SqlDbType.VarChar, 36).Value = importSessionGUID.ToString();
                    cm.Parameters.Add("@ComputerName", SqlDbType.NVarChar, 50).Value = computerName;
                    cm.Parameters.Add("@UserName", SqlDbType.NVarChar, 50).Value = userName;
                    cm.Parameters.Add("@Date", SqlDbType.DateTime).Value = date;
                    cm.ExecuteNonQuery();
                }
            }
        }
    }
}
