/*
 * Adds expense data type definitions and generated data items to an outgoing packet, and saves
 * incoming expense items to the database. Every helper call is keyed by the fixed
 * DataTypeProcessorGUID. CollectXml either creates the packet's dataTypes and dataTypeItems
 * sections or appends to existing ones, then strips empty items. ProcessXML converts the packet
 * into entities on this repository and commits them with one Save.
 */
using System;
using System.Xml;
using garsaTra.Common;
using CollectorType = garsaTra.Common.CollectorType;
using garsaTra.Common.ExtensionMethods;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Common;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.Logging;

namespace garsaTra.EntityFramework.QueryRepository
{
    public class ExpensesQueryRepository : GenericQueryRepository, IXmlEntity
    {
        internal static readonly Guid DataTypeProcessorGUID = Guid.Parse("ADC9505D-B819-4E85-A320-4E9568C0F665");

        public ExpensesQueryRepository()
            : base(new GarsaTraContext())
        {
        }

        public ExpensesQueryRepository(AgarsaTraContext Context)
            : base(Context)
        {
        }

        public XmlDocument CollectXml(XmlDocument doc)
        {
            // Add data types
            if (doc.SelectSingleNode("/jobClockNET/packet/dataTypes") == null)
            {
                // ImportNode is needed because nodes built in the helper's separate XmlDocument
                // cannot be appended here directly. /jobClockNET/packet must already exist,
                // otherwise SelectSingleNode returns null and AppendChild throws.
                doc.SelectSingleNode("/jobClockNET/packet").AppendChild(doc.ImportNode(RalsaTixHelper.XmlGetDataTypes(this, DataTypeProcessorGUID).ToXmlDocument().SelectSingleNode("/dataTypes"), true));
            }
            else
            {
                // When the section exists, only its dataType children are copied, so the document
                // keeps a single dataTypes element.
                foreach (XmlNode dataTypeNode in RalsaTixHelper.XmlGetDataTypes(this, DataTypeProcessorGUID).ToXmlDocument().SelectNodes("/dataTypes/dataType"))
                {
                    doc.SelectSingleNode("/jobClockNET/packet/dataTypes").AppendChild(doc.ImportNode(dataTypeNode, true));
                }
            }

            // Add data type items
            if (doc.SelectSingleNode("/jobClockNET/packet/dataTypeItems") == null)
            {
                doc.SelectSingleNode("/jobClockNET/packet").AppendChild(doc.ImportNode(RalsaTixHelper.XmlGenerateDataTypeItemsFromDataTypeDefinition(this, DataTypeProcessorGUID).ToXmlDocument().SelectSingleNode("/dataTypeItems"), true));
            }
            else
            {
                // Here the generated dataItems elements are copied one by one into the existing
                // dataTypeItems section.
                foreach (XmlNode dataItemNode in RalsaTixHelper.XmlGenerateDataTypeItemsFromDataTypeDefinition(this, DataTypeProcessorGUID).ToXmlDocument().SelectNodes("/dataTypeItems/dataItems"))
                {
                    doc.SelectSingleNode("/jobClockNET/packet/dataTypeItems").AppendChild(doc.ImportNode(dataItemNode, true));
                }
            }

            // Remove empty data items and values
            FieldSetter.CleanEmptyElements(doc, "/jobClockNET/packet/dataTypeItems/dataItems");
            FieldSetter.CleanEmptyElements(doc, "/jobClockNET/packet/dataTypeItems/dataItems/dataItem/values/value");

            return doc;
        }

        public bool ProcessXML(bool remoteLinx, System.Guid packetGUID, XmlDocument dataTypeItems, CollectorType deviceType, string deviceName, string appName, string version)
                       {
            // Both flags are set before the helper runs and are not restored within this method.
            AutoUpdateCreatedFields  = false;
            AutoUpdateModifiedFields = false;

            bool retVal = false;

            // This conversion runs outside the try block, so its exceptions reach the caller; only
            // a Save failure is logged and returned as false.
            RalsaTixHelper.ProcessXmlToDatabaseEntities(this, dataTypeItems, deviceName, deviceType, DataTypeProcessorGUID);

            try
            {
                Save();
                retVal = true;
            }
            catch (Exception ex)
            {
                retVal = false;
                Log.Error(string.Empty, ex);
            }

            return retVal;
        }

    }
}
