/*
 * Hands the dataTypeItems section of an incoming activity packet to a stored procedure that links
 * data type items to time records, while collecting outgoing XML adds nothing. ProcessXML finds
 * the node, delegates to the private method and turns any failure into a logged false result.
 */
using System;
using System.Xml;
using garsaTra.Common;
using garsaTra.Common.ExtensionMethods;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Common;
using garsaTra.Logging;

namespace garsaTra.EntityFramework.QueryRepository
{
    public class DataTypeItemQueryRepository : GenericQueryRepository, IXmlEntity
    {
        public DataTypeItemQueryRepository()
            : base(new GarsaTraContext())
        {
        }

        public DataTypeItemQueryRepository(AgarsaTraContext context)
            : base(context)
        {
        }


        /// <summary>
        /// We are only collecting the data to be sent into NorneRix so we don’t need anything here.
        /// </summary>
        public XmlDocument CollectXml(XmlDocument doc)
        {
            return doc;
        }

        public bool ProcessXML(bool remoteLinx, Guid packetGUID, XmlDocument activityFile, CollectorType deviceType, string deviceName, string appName, string version)
        {
            bool success;

            try
            {
                XmlNode dataTypeItemsNode = activityFile.SelectSingleNode("/jobClockNET/packet/dataTypeItems");

                // A packet with no dataTypeItems section has nothing to associate, so it counts as
                // success rather than failure.
                if (dataTypeItemsNode != null)
                {
                    success = ExecuteStoredProcedureToAssociateTimeRecords(dataTypeItemsNode);
                }
                else
                {
                    success = true;
                }
            }
            catch (Exception ex)
            {
                // Catches errors from the XPath lookup; failures in the stored procedure call are
                // logged and turned into false by the private method instead.
                Log.Error(String.Format("Failed trying to get the dataTypeItems node from the activity file: {0}", ex.Message), ex);
                success = false;
            }

            return success;
        }

        private bool ExecuteStoredProcedureToAssociateTimeRecords(XmlNode dataTypeItemsNode)
        {
            try
            {
                // Only the inner XML of the node is sent, without the dataTypeItems wrapper; EF
                // passes the {0} value as a SQL parameter rather than splicing it into the command
                // text.
                Context.Database.ExecuteSqlCommand("exec usp_DataTypeItemsAssociateTimeRecords @dataItems = {0}", dataTypeItemsNode.InnerXml);

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(String.Format("Failed to update data type items with their time records: {0}", ex.Message), ex);
                return false;
            }
        }
    }
}
