/*
 * Runs three stored procedures that load security data, two of them taking an XML node serialized
 * with OuterXml as an SqlDbType.Xml parameter. Each method opens its own connection, runs one
 * non-query command and closes it on leaving the using blocks, so nothing ties the calls into one
 * transaction. Failures never propagate: any exception is logged through Log.Error with an empty
 * message and the method returns false instead of true.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using System.Data;
using garsaTra.Logging;

namespace garsaTra.Security.DataLayer
{
    public class SecurityXML
    {
        public bool PreprocessXML()
        {
            bool success = true;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(Connection.CurrentConnection))
	            {
                    using (SqlCommand sqlCommand = new SqlCommand("usp_SecurityPreProcessXML", sqlConnection))
                    {
                        // The connection is opened explicitly because ExecuteNonQuery needs an
                        // open connection, unlike SqlDataAdapter.Fill, which opens one itself.
                        sqlConnection.Open();
                        sqlCommand.CommandType = CommandType.StoredProcedure;
                        sqlCommand.ExecuteNonQuery();
                    }
	            }
            }
            catch (Exception ex)
            {
                Log.Error(string.Empty, ex);
                success = false;
            }

            return success;
        }

        public bool ProcessUIGroupsXML(XmlNode uiGroups)
        {
            bool success = true;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(Connection.CurrentConnection))
                {
                    using (SqlCommand sqlCommand = new SqlCommand("usp_SecurityUIGroupInsertFromXML", sqlConnection))
                    {
                        sqlConnection.Open();
                        sqlCommand.CommandType = CommandType.StoredProcedure;
                        // OuterXml includes the uiGroups element itself, not only its children; a
                        // null node throws here, and the catch turns that into a false result.
                        sqlCommand.Parameters.Add("@UIGroup", SqlDbType.Xml).Value = uiGroups.OuterXml;
                        sqlCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Empty, ex);
                success = false;
            }

            return success;
        }

        public bool ProcessRolesXML(XmlNode roles)
        {
            bool success = true;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(Connection.CurrentConnection))
                {
                    using (SqlCommand sqlCommand = new SqlCommand("usp_SecurityRoleInsertFromXML", sqlConnection))
                    {
                        sqlConnection.Open();
                        sqlCommand.CommandType = CommandType.StoredProcedure;
                        // A null roles node fails here the same way and returns false.
                        sqlCommand.Parameters.Add("@Role", SqlDbType.Xml).Value = roles.OuterXml;
                        sqlCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Empty, ex);
                success = false;
            }

            return success;
        }
    }
}
