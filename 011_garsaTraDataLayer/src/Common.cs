/*
 * Static helpers that run stored procedures, each on a new connection, and either graft the XML
 * they return into a caller's XmlDocument or read a single scalar. The XML helpers read the result
 * with ExecuteXmlReader into a temporary document and select a source node by XPath. They then
 * import copies of it, or of its children, into the caller's document under a destination node.
 * Caller-supplied SqlParameters are attached to that one command. The scalar helpers report
 * whether a count is above zero and read the server's UTC clock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;

using garsaTra.Common.ExtensionMethods;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class Common
    {
        public Common()
        {
        }

        /// <summary>
        /// This method takes the specified SourceXPath from the XmlDocument returned 
        /// from Stored Procedure and appends that Node to the XmlDocument specified in 
        /// Doc using the provided DestinationXPath.  The Stored Procedure past in can 
        /// only have two levels o the other XmlDocument.
        /// 
        /// Example:
        /// 
        /// Return
        ///     <jobclock>
        ///         <preferences />
        ///     </jobclock>
        ///     
        /// Store Procedure
        ///     SELECT 
        ///     ( 
        ///         SELECT [Name]
        ///               ,[Value]
        ///         FROM [DB].[dbo].[JobclockNET_CompanyPreference] FOR XML RAW ('preference'), TYPE
        ///     )
        /// 
        /// Calling
        ///     MergeXmlTwoPacketSiglings(Doc, "dbo.usp_ClockAppSettingsGet", "//data/preferences", "/jobclock");
        /// </summary>
        public static void MergeXmlTwoPacketSiglings(XmlDocument Doc, string StoredProcedure, 
                                                     string SourceXPath, string DestinationXPath, params SqlParameter[] Parameters)
        {
            XmlDocument Temp = new XmlDocument();
            try
            {
                using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
                {
                    conn.Open();
                    using (SqlCommand command = new SqlCommand(StoredProcedure, conn))
                    {
                        command.CommandType = CommandType.StoredProcedure;

                        foreach (SqlParameter Parameter in Parameters)
                        {
                            // A SqlParameter can belong to only one command's parameter collection
                            // at a time, so the same parameter objects cannot be passed to a later
                            // call.
                            command.Parameters.Add(Parameter);
                        }

                        // ExecuteXmlReader needs the procedure to return XML, for instance through
                        // FOR XML. The reader is read fully into Temp before it is disposed.
                        using (XmlReader xtr = command.ExecuteXmlReader())
                        {
                            Temp.Load(xtr);
                        }

                        // Retrieve the DestinationXPath from the passed in XmlDocument
                        // Import and Append the source node to it
                        Doc.SelectSingleNode(DestinationXPath).AppendChild(Doc.ImportNode(Temp.SelectSingleNode(SourceXPath), true));
                    }
                }
            }
            catch (Exception Ex)
            {
                Log.Information(Ex.Message);
                throw Ex;
            }
            finally
            {
                Temp = null;
            }
        }

        public static void AppendChildNodesOfXmlNodeToDocument(XmlDocument doc, string storedProcedure, string sourceXPath, string destinationXPath, params SqlParameter[] parameters)
        {
            try
            {

                // Runs the procedure and returns the loaded result as a separate document.
                XmlDocument otherDoc = GetXmlFromStoredProcedure(storedProcedure, parameters);
                XmlNode destinationNode = doc.SelectSingleNode(destinationXPath);
                // OfType<XmlElement> keeps only element children, so text, whitespace and comment
                // nodes under the source node are not copied. Example: a source node
                // <data><a/>text<b/></data> appends copies of a and b, in that order.
                foreach (var element in otherDoc.SelectSingleNode(sourceXPath).ChildNodes.OfType<XmlElement>())
                {
                    var newNode = doc.ImportNode(element, true);
                    destinationNode.AppendChild(newNode);
                }
            }
            catch (Exception exception)
            {
                // This call uses the Log.Information overload that also takes the exception
                // object.
                Log.Information(exception.Message, exception);
                throw exception;
            }
        }

        private static XmlDocument GetXmlFromStoredProcedure(string storedProcedure, IEnumerable<SqlParameter> parameters)
        {
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                conn.Open();
                using (SqlCommand command = new SqlCommand(storedProcedure, conn))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    foreach (SqlParameter parameter in parameters)
                    {
                        command.Parameters.Add(parameter);
                    }

                    using (XmlReader xtr = command.ExecuteXmlReader())
                    {
                        XmlDocument temp = new XmlDocument();
                        // The reader is consumed completely before the using blocks dispose it and
                        // the connection, so the returned document holds no database resources.
                        temp.Load(xtr);
                        return temp;
                    }
                }
            }
        }

        public static bool ModifidedOrNewRecordsForSend()
        {
            bool modifiedOrNewRecords = false;
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlCommand command = new SqlCommand("usp_JobclockNET_ModifiedAndCreatedCount", conn))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    conn.Open();
                    {
                        // ExecuteScalar yields the first column of the first row, and
                        // Convert.ToInt32 turns a null result (no rows) into 0. A count of 3 gives
                        // true; 0 or an empty result gives false.
                        modifiedOrNewRecords = Convert.ToInt32(command.ExecuteScalar()) > 0;
                    }
                }
            }
            return modifiedOrNewRecords;
        }

        public static DateTime ServerUTCDateTime()
        {
            using (SqlConnection connection = new SqlConnection(Connections.CurrentConnection))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand("SELECT GETUTCDATE()", connection) { CommandType = CommandType.Text })
                {
                    // GETUTCDATE returns a datetime, which unboxes straight to DateTime. The value
                    // is the server's UTC time, but its Kind is not set to Utc.
                    return (DateTime)command.ExecuteScalar();
                }
            }
        }
        #region --> AlternateCode 
        /// <summary>
        /// This method is the same as MergeXmlTwoPacketSiglings except it doesn't merge the specified XPath from
        /// the loaded XML (SourceXPath) and Merges the Children to the Document 
        /// </summary>
        public static void MergeSettingsXml(XmlDocument Doc, string StoredProcedure,
                                            string SourceXPath, string DestinationXPath, params SqlParameter[] Parameters)
        {
            XmlDocument Temp = new XmlDocument();
            try
            {
                using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
                {
                    conn.Open();
                    using (SqlCommand command = new SqlCommand(StoredProcedure, conn))
                    {
                        command.CommandType = CommandType.StoredProcedure;

                        foreach (SqlParameter Parameter in Parameters)
                        {
                            command.Parameters.Add(Parameter);
                        }

                        using (XmlReader xtr = command.ExecuteXmlReader())
                        {
                            Temp.Load(xtr);
                        }

                        // Retrieve the DestinationXPath from the passed in XmlDocument
                        // Import and Append each child of the source node to it
                        foreach (XmlNode node in Temp.SelectSingleNode(SourceXPath))
                        {
                            // The destination is looked up again for each child. The children are
                            // imported as copies, so Temp is not changed while it is being
                            // enumerated.
                            Doc.SelectSingleNode(DestinationXPath).AppendChild(Doc.ImportNode(node, true));
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Log.Information(Ex.Message);
                throw Ex;
            }
            finally
            {
                Temp = null;
            }
        }
        #endregion
    }
}
