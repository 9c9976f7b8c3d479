/*
 * Exchanges data-type records with XML packets rooted at /jobClockNET/packet. CollectXml appends
 * data types, their items and storyboards, all fetched through RalsaTixHelper with this repository
 * as data source, then strips empty item elements. ProcessXML does the reverse: it keeps only
 * dataItem elements whose parent's dataTypeGuid belongs to a DataType with this class's processor
 * GUID, turns them into DataTypeItem entities, adds the ones not yet stored and saves.
 * UpdateStoryBoardModifiedDate restamps every storyboard version with status 1 and saves.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.Common;
using CollectorType = garsaTra.Common.CollectorType;
using garsaTra.Common.ExtensionMethods;
using garsaTra.EntityFramework.Common;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.Logging;
using System.Data.Entity;
using System.Xml;
using System.Xml.XPath;

#endregion

namespace garsaTra.EntityFramework.QueryRepository
{
    public class MobileFormsDefaultQueryRepository : GenericQueryRepository, IXmlEntity
    {
        #region Fields - Constant

        /// <summary>
        /// Processor GUID that selects which DataType rows are collected and which incoming items
        /// are accepted.
        /// </summary>
        internal static readonly Guid DataTypeProcessorGUID = new Guid("1F22D5AD-44A2-467D-B0A6-A7BCADA36CAE");

        #endregion

        #region Constructors - Public

        /// <summary>
        /// The repository creates its own context here, which Dispose or ResetContext later
        /// disposes.
        /// </summary>
        public MobileFormsDefaultQueryRepository()
            : base(new GarsaTraContext())
        {
        }

        public MobileFormsDefaultQueryRepository(AgarsaTraContext context)
            : base(context)
        {
        }

        #endregion

        #region Methods - Public

        /// <summary>
        /// The document must already contain /jobClockNET/packet, or AppendChild is called on null
        /// and throws. When dataTypes or dataTypeItems nodes exist, only their children are merged
        /// in.
        /// </summary>
        public XmlDocument CollectXml(XmlDocument doc)
        {
            //Datatypes
            if (doc.SelectSingleNode(@"/jobClockNET/packet/dataTypes") == null)
                doc.SelectSingleNode(@"/jobClockNET/packet").AppendChild(doc.ImportNode(RalsaTixHelper.XmlGetDataTypes(this, DataTypeProcessorGUID).ToXmlDocument().SelectSingleNode(@"/dataTypes"), true));
            else
                foreach (var datatype in RalsaTixHelper.XmlGetDataTypes(this, DataTypeProcessorGUID).ToXmlDocument().SelectNodes(@"/dataTypes/dataType"))
                    doc.SelectSingleNode(@"/jobClockNET/packet/dataTypes").AppendChild(doc.ImportNode((XmlNode)datatype, true));

            //Datatypeiems
            if (doc.SelectSingleNode(@"/jobClockNET/packet/dataTypeItems") == null)
                doc.SelectSingleNode(@"/jobClockNET/packet").AppendChild(doc.ImportNode(RalsaTixHelper.XmlGetDataTypeItems(this, DataTypeProcessorGUID).ToXmlDocument().SelectSingleNode(@"/dataTypeItems"), true));
            else
                foreach (var datatypeitem in RalsaTixHelper.XmlGetDataTypeItems(this, DataTypeProcessorGUID).ToXmlDocument().SelectNodes(@"/dataTypeItems/dataItems"))
                    doc.SelectSingleNode(@"/jobClockNET/packet/dataTypeItems").AppendChild(doc.ImportNode((XmlNode)datatypeitem, true));

            //storyboards
            doc.SelectSingleNode(@"/jobClockNET/packet").AppendChild(doc.ImportNode(RalsaTixHelper.XmlGetStoryBoards(this).ToXmlDocument().SelectSingleNode(@"/storyboards"), true));

            FieldSetter.CleanEmptyElements(doc, @"/jobClockNET/packet/dataTypeItems/dataItems"); //Cleanup the dataItems for empty values .

            FieldSetter.CleanEmptyElements(doc, @"/jobClockNET/packet/dataTypeItems/dataItems/dataItem/values/value");

            return doc;
        }

        public bool ProcessXML(bool remoteLinx, Guid packetGUID, XmlDocument dataTypeItems, CollectorType deviceType, string deviceName, string appName, string version)
        {
            // Auto-stamping is turned off so the created values taken from the packet survive
            // Save. The flags are not restored, so later saves on this repository skip stamping
            // too.
            AutoUpdateCreatedFields = false;
            AutoUpdateModifiedFields = false;

            var dataMigrated = false;

            IEnumerable<DataTypeItem> items;
            // Despite its name this is a deferred sequence of elements, not a number; Count() and
            // the projection below each enumerate it again. A missing or malformed dataTypeGuid
            // makes Guid.Parse throw.
            var dataItemsCount = (from di in dataTypeItems.ToXDocument().XPathSelectElements(@"/jobClockNET/packet/dataTypeItems/dataItems/dataItem") where GetAll<DataType>().Where(d => d.ProcessorGUID == DataTypeProcessorGUID).Select(d => d.DataTypeGUID).Contains(Guid.Parse(di.Parent.Attribute("dataTypeGuid").Value)) select di);

            if (dataItemsCount.Count() == 0)
                dataMigrated = true;
            else
            {
                // Missing createdByGuid or createdByStoryboardGuid give null and missing status
                // gives 1. A value that parses as a GUID goes to ValueGUID with Value null; text
                // like "abc" goes to Value. The device name is read from packet/device/name, three
                // parents up.
                items = from itp in dataItemsCount select new DataTypeItem { CreatedByGUID = itp.Attribute("createdByGuid") == null ? (Guid?)null : Guid.Parse(itp.Attribute("createdByGuid").Value), CreatedDate = DateTime.Parse(itp.Attribute("createdDate").Value), CreatedDeviceName = itp.Parent.Parent.Parent.Element("device").Element("name").Value, CreatedDeviceTypeID = (short)CollectorType.Android, StoryBoardVersionGUID = itp.Attribute("createdByStoryboardGuid") == null ? (Guid?)null : Guid.Parse(itp.Attribute("createdByStoryboardGuid").Value), DataTypeItemGUID = Guid.Parse(itp.Attribute("guid").Value), Status = itp.Attribute("status") == null ? (short)1 : short.Parse(itp.Attribute("status").Value), DataTypeItemValues = (from v in itp.XPathSelectElements("values/value") select new DataTypeItemValue { DataTypeFieldGUID = Guid.Parse(v.Attribute("dataTypeFieldGuid").Value), DataTypeItemGUID = Guid.Parse(itp.Attribute("guid").Value), Value = v.Value.IsGuid() ? null : v.Value, ValueGUID = v.Value.IsGuid() ? v.Value.ToGuid() : null }).ToList() };

                // Find also searches tracked Added entities, so a GUID repeated within one packet
                // is added only once.
                foreach (var item in items)
                    if (GetById<DataTypeItem>(item.DataTypeItemGUID) == null)
                        Add(item);
            }

            // Save runs even when nothing matched, which also commits any other pending changes. A
            // failure is logged and reported as false.
            try
            {
                Save();
                dataMigrated = true;
            }
            catch (Exception ex)
            {
                dataMigrated = false;
                Log.Error(string.Empty, ex);

            }


            return dataMigrated;
        }


        /// <summary>
        ///  Updates all storyboard ModifiedDates.  Used for RalsaTix to keep packet sizes from exploding out of control.
        /// </summary>
        public void UpdateStoryBoardModifiedDate()
        {
            foreach (var storyBoard in GetAll<StoryBoardVersion>(s => s.Status == 1))
                storyBoard.ModifiedDate = DateTime.UtcNow;

            Save();
        }

        #endregion
    }
}
