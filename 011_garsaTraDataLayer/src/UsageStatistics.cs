/*
 * Records and reports usage events through stored procedures. Insert and ProcessXML both call
 * usp_UsageStatisticsUpsert: the first with a type and an id, the second also with a count read
 * from an XML node. Load returns the stored statistics as one concatenated XML string, and Delete
 * runs the delete procedure. Each method opens and closes its own connection on the string
 * captured in the constructor.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using System.Text;
using System.Data;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class UsageStatistics
    {
        #region Data Members
        private string	_connection	= string.Empty;
        #endregion

        #region Construction
        public UsageStatistics()
        {
            _connection	= garsaTra.DataLayer.Connections.CurrentConnection;
        }
        #endregion
        #region Insert
        public void Insert(string type, string id)
        {
            using (SqlConnection conn = new SqlConnection(_connection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_UsageStatisticsUpsert", conn))
                {
                    conn.Open();
                    cmd.CommandType = CommandType.StoredProcedure;
                    // Sent as VarChar here, while ProcessXML sends NVarChar and also adds @Count.
                    cmd.Parameters.Add("@Type", SqlDbType.VarChar, 50).Value = type;
                    cmd.Parameters.Add("@ID", SqlDbType.VarChar, 200).Value = id;
                    cmd.ExecuteNonQuery();
                }
            }
        }
        #endregion

        public string Load()
        {
            StringBuilder xmlUsageStats = new StringBuilder();
            using (SqlConnection conn = new SqlConnection(_connection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_UsageStatisticsGet", conn))
                {
                    conn.Open();
                    cmd.CommandType = CommandType.StoredProcedure;
                    // Read moves onto the first node, and each ReadOuterXml returns that node's
                    // markup and moves past it, so sibling elements are joined in order. An empty
                    // result reaches EndOfFile before the loop runs.
                    XmlReader xmlEvent = cmd.ExecuteXmlReader();
                    xmlEvent.Read();
                    while (xmlEvent.ReadState != System.Xml.ReadState.EndOfFile)
                    {
                        xmlUsageStats.Append(xmlEvent.ReadOuterXml());
                    }
                    xmlEvent.Close();
                }
            }
            return xmlUsageStats.ToString();
        }

        public string Delete()
        {
            string lRetVal = string.Empty;
            using (SqlConnection conn = new SqlConnection(_connection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_UsageStatisticsDelete", conn))
                {
                    conn.Open();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.ExecuteNonQuery();
                }
            }
            // Always returns an empty string.
            return lRetVal;
        }

        /// <summary>
        /// Returns true on success. Any failure is logged and returns false instead of being
        /// rethrown.
        /// </summary>
        public bool ProcessXML(XmlNode usageStat)
        {
            bool lProcessed = true;
            try
            {
                using (SqlConnection conn = new SqlConnection(_connection))
                {
                    using (SqlCommand cmd = new SqlCommand("usp_UsageStatisticsUpsert", conn))
                    {
                        conn.Open();
                        cmd.CommandType = CommandType.StoredProcedure;
                        // Needs child elements named type and id and an attribute named count. A
                        // missing one, or a count that is not a number, throws and leads to false.
                        cmd.Parameters.Add("@Type", SqlDbType.NVarChar, 50).Value = usageStat.SelectSingleNode("type").InnerText;
                        cmd.Parameters.Add("@ID", SqlDbType.NVarChar, 200).Value = usageStat.SelectSingleNode("id").InnerText;
                        cmd.Parameters.Add("@Count", SqlDbType.Int).Value = Convert.ToInt32(usageStat.Attributes["count"].Value);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Empty, ex);
                lProcessed = false;
            }
            return lProcessed;
        }
    }
}
