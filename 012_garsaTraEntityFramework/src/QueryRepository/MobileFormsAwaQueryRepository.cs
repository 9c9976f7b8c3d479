/*
 * Stores, updates, removes and exchanges name-and-location (AWA) items for one data-type
 * processor, along with the other data-type items and event logs that arrive with them in
 * jobClockNET XML packets. Every method shares the Entity Framework context in _context. Add can
 * swap that context for a new one partway through a large batch, and Dispose releases whichever
 * context is current. ProcessXML matches packet items against stored ones, records and saves
 * aliases, and only then adds the remaining items, so their assignment values can be remapped
 * through those aliases. CollectXml builds the outgoing packet, and ProcessImportantMessages turns
 * flagged injury and travel values into event log rows.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using garsaTra.Common.ExtensionMethods;
using System.Xml.Linq;
using System.Xml.XPath;
using garsaTra.Common;
using CollectorType = garsaTra.Common.CollectorType;
using EventType = garsaTra.Common.EventType;
using EventLevel = garsaTra.Common.EventLevel;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Enums;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.EntityFramework.Common;
using garsaTra.AddIns;
using garsaTra.Logging;
using garsaTra.EntityFramework.CustomEntities;

namespace garsaTra.EntityFramework.QueryRepository
{
    public partial class MobileFormsAwaQueryRepository : IDisposable, IXmlEntity
    {
        /// <summary>
        /// Stores the current context
        /// </summary>
        private AgarsaTraContext _context;
        /// <summary>
        /// Defines the Mobile Forms Data Type Processor GUID
        /// </summary>
        internal static readonly Guid DataTypeProcessorGUID = new Guid("4872D4CB-AE82-43C9-A494-D66FEF03E165");
        /// <summary>
        /// Defines the AWA Data Type Field (Name) for all data types inherited from it
        /// </summary>
        internal static readonly Guid AwaNameDataTypeFieldGUID = new Guid("8EDAD418-F638-40D9-8EB1-A2055683B05B");
        /// <summary>
        /// Defines the AWA Data Type Field (Location) for all data types inherited from it
        /// </summary>
        internal static readonly Guid AwaLocationDataTypeFieldGUID = new Guid("71490B0D-ED34-4722-B75F-E553365A7C38");
        /// <static>
        /// Defines the AWA Device Event Data Type
        /// </static>
        internal static readonly Guid AwaEventDataTypeGUID = new Guid("29B57F38-97E7-4568-8360-B29E82EF2278");
        internal static readonly Guid AwaAssignmentDataTypeFieldRawEventGUID = new Guid("8E38CA45-A0BA-426D-BF42-3ADF056B035E");
        /// <summary>
        /// Field whose value holds a GUID. ProcessXML maps that GUID through the alias view, and
        /// GetAwaTimeRecordAssignment filters items on it.
        /// </summary>
        internal static readonly Guid AwaAssignmentDataTypeFieldGUID = new Guid("07CB8CAB-7E23-4C20-8DD3-468E602E907E");
        #region Injury Guids
        /// <static>
        /// Defines the Injury Data Type ID
        /// </static>
        internal static readonly Guid InjuryDataTypeFieldGUID = new Guid("CB2F27DF-F1F7-48CC-A639-106527752E6F");
        /// <static>
        /// Defines the Injury Data Type ID
        /// </static>
        internal static readonly Guid InjuryDataTypeFieldRawEventGUID = new Guid("48485DFC-64B4-4689-91B8-78D448E5786F");
        /// <summary>
        /// Cast to EventType for the injury event logs built in ProcessImportantMessages.
        /// </summary>
        internal static readonly short InjuryEventTypeID = 9;
        #endregion
        #region Travel Form
        /// <summary>
        /// A packet value of "0" in this field is what triggers a travel event log (see
        /// ProcessImportantMessages).
        /// </summary>
        internal static readonly Guid TravelDataTypeFieldGUID = new Guid("797A9856-BDB4-4309-A92B-05E4D7F9EE08");
        /// <summary>
        /// Sibling value in the same dataItem whose text is the GUID of the raw event the travel
        /// report came from.
        /// </summary>
        internal static readonly Guid TravelDataTypeFieldRawEventGUID = new Guid("99887076-84B3-4402-9694-71AE2921EB46");
        /// <summary>
        /// Cast to EventType for the travel event logs built in ProcessImportantMessages.
        /// </summary>
        internal static readonly short TravelEventTypeID = 8;
        #endregion
        #region UDFGUID Definitions
        internal static readonly Guid JobNumberUDFGUID = new Guid("2BCE930D-510E-4850-9A19-D621FFC4F987");
        #endregion
        /// <summary>
        /// Initializes a new instance of the MobileFormsAwaQueryRepository class.
        /// </summary>
        public MobileFormsAwaQueryRepository()
        {
            // Creates its own context, which Dispose later releases.
            this._context = new GarsaTraContext();
        }
        /// <summary>
        /// Initializes a new instance of the MobileFormsAwaQueryRepository class.
        /// </summary>
        /// <param name="Context"></param>
        public MobileFormsAwaQueryRepository(IgarsaTraContext Context)
        {
            // The context passed in must be an AgarsaTraContext, otherwise the cast throws.
            this._context = (AgarsaTraContext)Context;
        }

        /// <summary>
        /// Releases the unmanaged resources used by the MobileFormsAwaQueryRepository and optionally releases the managed resources.
        /// </summary>
        public void Dispose()
        {
            if (this._context != null)
            {
                // The context is disposed even when it came in through the other constructor, so a
                // context passed in is unusable after this call.
                this._context.Dispose();
                // Clearing the field makes a second Dispose call do nothing.
                this._context = null;
            }
        }
        /// <summary>
        /// Gets a list of sites with selected UDF
        /// </summary>
        /// <param name="UDFGUID">GUID of the UDF</param>
        /// <param name="UDFEntityTYpeID">UDF Entity Type</param>
        /// <returns>IEnumerable of Sites</returns>
        public IEnumerable<Site> GetSitesWithUDF(Guid UDFGUID = new Guid(), int UDFEntityTYpeID = -1)
        {
            // The inner join with UDFSiteData means only sites with at least one UDF row are
            // returned, and each site appears once per matching row. With both defaults, every row
            // passes the first test. Otherwise a row must match both UDFGUID and UDFEntityTYpeID,
            // so passing only one argument matches rows whose other value equals its default.
            // Example: UDFGUID G with type 3 returns sites that have a G row of type 3.
            return from s in _context.Sites
                   join siteData in _context.UDFSiteData on s.SiteGUID equals siteData.SiteGUID
                   where (UDFGUID == Guid.Empty && UDFEntityTYpeID == -1) || (siteData.UDFGUID == UDFGUID && siteData.UDFEntityTypeID == UDFEntityTYpeID)
                   select s;
        }

        #region "Adding Data"
        /// <summary>
        /// Adds a single mobile forms AWA item to the database
        /// </summary>
        /// <param name="Item">A MobileFormsAWA item</param>
        /// <param name="autoGenCreatedBy">Collector Only = false, All = true</param>
        public void Add(AwaItem Item, bool autoGenCreatedBy = true)
        {
            // Passing -1 as the device type means the audit device type comes from UserContext.
            Add(new List<AwaItem> { Item }, -1, autoGenCreatedBy);
        }
        /// <summary>
        /// Adds a list of mobile forms AWA items to the database
        /// </summary>
        /// <param name="Items">List of Mobile Forms AWA Items</param>
        /// <param name="autoGenCreatedBy">Collector Only = false, All = true</param>
        public void Add(List<AwaItem> Items, bool autoGenCreatedBy = true)
        {
            Add(Items, -1, autoGenCreatedBy);
        }
        /// <summary>
        /// Adds a single mobile forms AWA item to the database
        /// </summary>
        /// <param name="Item">A MobileFormsAWA item</param>
        /// <param name="deviceTypeID">DeviceTypeID to force in audit</param>
        /// <param name="autoGenCreatedBy">Collector Only = false, All = true</param>
        public void Add(AwaItem Item, short deviceTypeID = -1, bool autoGenCreatedBy = true)
        {
            Add(new List<AwaItem> { Item }, deviceTypeID, autoGenCreatedBy);
        }
        /// <summary>
        /// Adds a list of mobile forms AWA items to the database
        /// </summary>
        /// <param name="Items">List of Mobile Forms AWA Items</param>
        /// <param name="deviceTypeID">DeviceTypeID to force in audit</param>
        /// <param name="autoGenCreatedBy">Collector Only = false, All = true</param>
        public void Add(List<AwaItem> Items, short deviceTypeID = -1, bool autoGenCreatedBy = true)
        {
            // Site aliases are loaded once for the whole batch and reused for every item, so alias
            // rows written during the batch are not seen.
            List<SiteAlias> siteAliases = _context.SiteAliases.ToList();
            try
            {
                // Change detection is off while many entities are added. The finally block turns
                // it back on even if a save throws.
                _context.AutoDetectedChangesEnabled = false;
                Int32 counter = 0;
                foreach (AwaItem Item in Items)
                {
                    AddDataTypeItem(deviceTypeID, autoGenCreatedBy, siteAliases, Item);
                    // Because of the pre-increment, the save happens when the counter reaches 201.
                    // Items 1 to 201 go into the first save, the counter resets to 0, and the next
                    // save follows item 402.
                    if (++counter > 200)
                    {
                        _context.SaveChanges(false);
                        counter = 0;
                        // Later items go into a fresh context so the tracked set stays small. From
                        // here on, _context refers to the new context for the finally block, later
                        // calls and Dispose.
                        _context = new GarsaTraContext();
                        _context.AutoDetectedChangesEnabled = false;
                    }
                }
                // Saves whatever was added since the last batch save, or the whole list when it
                // had 200 items or fewer.
                _context.SaveChanges(false);
            }
            finally
            {
                _context.AutoDetectedChangesEnabled = true;
            }
        }

        /// <summary>
        /// Builds one DataTypeItem plus its name and location value rows for a single AwaItem and
        /// adds all three to the context without saving; the caller saves.
        /// </summary>
        private void AddDataTypeItem(short deviceTypeID, bool autoGenCreatedBy, List<SiteAlias> siteAliases, AwaItem Item)
        {
            DataTypeItemValue itemValueName = null;
            DataTypeItemValue itemValueLocation = null;
            DataTypeItem dataTypeItem = null;
            //create db item or use the existing one
            if (autoGenCreatedBy)
            {
                Guid? _SBVGUID;
                // With autoGenCreatedBy, a fresh item with a new GUID and audit fields from
                // UserContext is made. Only the storyboard fields and the status are taken from
                // the caller's DataTypeItem.
                dataTypeItem = new DataTypeItem();
                dataTypeItem.DataTypeItemGUID = Guid.NewGuid();
                dataTypeItem.CreatedByGUID = UserContext.LoggedInUser;
                dataTypeItem.CreatedDate = DateTime.UtcNow;
                dataTypeItem.CreatedDeviceName = UserContext.DeviceName;
                // -1 means no forced device type, so UserContext.DeviceType is used.
                dataTypeItem.CreatedDeviceTypeID = (deviceTypeID != -1) ? deviceTypeID : (short)UserContext.DeviceType;
                if (Item.DataTypeItem != null)
                {
                    if (Item.DataTypeItem.StoryBoardVersion != null)
                        dataTypeItem.StoryBoardVersion = Item.DataTypeItem.StoryBoardVersion;
                    _SBVGUID = Item.DataTypeItem.StoryBoardVersionGUID;
                    if (_SBVGUID.HasValue)
                        dataTypeItem.StoryBoardVersionGUID = Item.DataTypeItem.StoryBoardVersionGUID;
                    // A Deleted status from the caller is stored as Active, so this path never
                    // creates a deleted item.
                    if (Item.DataTypeItem.Status != (short)StatusFlag.Deleted)
                        dataTypeItem.Status = Item.DataTypeItem.Status;
                    else
                        dataTypeItem.Status = (short)StatusFlag.Active;
                }
                else
                    dataTypeItem.Status = (short)StatusFlag.Active;
            }
            else
            {
                // Without autoGenCreatedBy, the caller's DataTypeItem is added as it is, with its
                // own GUID, audit fields and status. It must not be null, because the value rows
                // read its DataTypeItemGUID next.
                dataTypeItem = Item.DataTypeItem;
            }
            //create items to add to the dataTypeItemValue table
            itemValueName = new DataTypeItemValue();
            itemValueName.DataTypeItemGUID = dataTypeItem.DataTypeItemGUID;
            itemValueName.DataTypeFieldGUID = AwaNameDataTypeFieldGUID;
            itemValueName.Value = Item.AwaValue;
            // Both the foreign-key GUID and the navigation property point at the same item, so the
            // value rows stay tied to it when they are saved together.
            itemValueName.DataTypeItem = dataTypeItem;
            itemValueLocation = new DataTypeItemValue();
            itemValueLocation.DataTypeItemGUID = dataTypeItem.DataTypeItemGUID;
            itemValueLocation.DataTypeFieldGUID = AwaLocationDataTypeFieldGUID;
            Guid? OptionalValueGuid = null;
            // If Item.LocationValueGUID is a site alias, the site it maps to is stored instead.
            // For example, alias A mapped to site S stores S. A GUID that matches no alias makes
            // FirstOrDefault give null or an empty GUID, and both fall back to the item's own
            // LocationValueGUID.
            if (siteAliases.Count() != 0)
            {
                // When any aliases exist, LocationValueGUID must have a value, because .Value is
                // read inside the filter.
                OptionalValueGuid = siteAliases.Where(s => s.AliasGUID == Item.LocationValueGUID.Value).Select(s => s.SiteGUID).FirstOrDefault();
            }
            itemValueLocation.ValueGUID = (OptionalValueGuid != null && OptionalValueGuid != Guid.Empty) ? OptionalValueGuid : Item.LocationValueGUID;
            itemValueLocation.DataTypeItem = dataTypeItem;
            //push the items to the database
            _context.DataTypeItems.Add(dataTypeItem);
            _context.DataTypeItemValues.Add(itemValueName);
            _context.DataTypeItemValues.Add(itemValueLocation);
        }
        #endregion
        #region "Updating Data"

        /// <summary>
        /// Updates a mobile forms AWA item to the database
        /// </summary>
        /// <param name="Item">A MobileFormsAWA item</param>
        /// <param name="deviceTypeID">DeviceTypeID to force in audit</param>
        public void Update(AwaItem Item, short deviceTypeID = -1)
        {
            // Passing -1 as the device type means the audit device type comes from UserContext.
            Update(new List<AwaItem> { Item }, deviceTypeID);
        }
        /// <summary>
        /// Updates a list of mobile forms AWA items in the database
        /// </summary>
        /// <param name="Items">List of Mobile Forms AWA Items</param>
        /// <param name="deviceTypeID">DeviceTypeID to force in audit</param>
        public void Update(List<AwaItem> Items, short deviceTypeID = -1)
        {
            // Each item is re-read from the database by GUID and updated in place, and all changes
            // are saved together at the end.
            DataTypeItemValue itemValueName = null;
            DataTypeItemValue itemValueLocation = null;
            DataTypeItem dataTypeItem = null;
            foreach (AwaItem Item in Items)
            {
                // Loads the stored item and its name and location rows; any of the three can be
                // missing.
                dataTypeItem = (from t in _context.DataTypeItems
                                where t.DataTypeItemGUID == Item.DataTypeItemGUID
                                select t).FirstOrDefault<DataTypeItem>();
                itemValueName = (from t in _context.DataTypeItemValues
                                 where t.DataTypeItemGUID == Item.DataTypeItemGUID &&
                                       t.DataTypeFieldGUID == AwaNameDataTypeFieldGUID
                                 select t).FirstOrDefault<DataTypeItemValue>();
                itemValueLocation = (from t in _context.DataTypeItemValues
                                     where t.DataTypeItemGUID == Item.DataTypeItemGUID &&
                                        t.DataTypeFieldGUID == AwaLocationDataTypeFieldGUID
                                     select t).FirstOrDefault<DataTypeItemValue>();


                if (dataTypeItem != null)
                {
                    dataTypeItem.DataTypeItemGUID = Item.DataTypeItemGUID;
                    dataTypeItem.ModifiedByGUID = UserContext.LoggedInUser;
                    dataTypeItem.ModifiedDate = DateTime.UtcNow;
                    dataTypeItem.ModifiedDeviceName = UserContext.DeviceName;
                    // -1 means no forced device type, so UserContext.DeviceType is used.
                    dataTypeItem.ModifiedDeviceTypeID = (deviceTypeID != -1) ? deviceTypeID : (short)UserContext.DeviceType;
                    // The status changes only when the caller supplies a status other than
                    // Deleted. A Deleted status or a missing caller DataTypeItem leaves the stored
                    // status alone, so this branch never marks an item deleted.
                    if (Item.DataTypeItem != null && Item.DataTypeItem.Status != (short)StatusFlag.Deleted)
                    {
                        dataTypeItem.Status = Item.DataTypeItem.Status;
                    }

                    // A stored item missing its name or location row gets a new one, so both rows
                    // exist after the save.
                    if (itemValueName == null)
                        _context.DataTypeItemValues.Add(itemValueName = new DataTypeItemValue { DataTypeItemGUID = Item.DataTypeItemGUID, DataTypeFieldGUID = AwaNameDataTypeFieldGUID });
                    if (itemValueLocation == null)
                        _context.DataTypeItemValues.Add(itemValueLocation = new DataTypeItemValue { DataTypeItemGUID = Item.DataTypeItemGUID, DataTypeFieldGUID = AwaLocationDataTypeFieldGUID });

                    //set the data members for value name
                    itemValueName.DataTypeItemGUID = Item.DataTypeItemGUID;
                    itemValueName.DataTypeFieldGUID = AwaNameDataTypeFieldGUID;
                    itemValueName.Value = Item.AwaValue;
                    itemValueName.DataTypeItem = dataTypeItem;
                    //set the data member for value location
                    itemValueLocation.DataTypeItemGUID = Item.DataTypeItemGUID;
                    itemValueLocation.DataTypeFieldGUID = AwaLocationDataTypeFieldGUID;
                    // Unlike AddDataTypeItem, the location GUID is stored as given, with no
                    // site-alias lookup.
                    itemValueLocation.ValueGUID = Item.LocationValueGUID;
                    itemValueLocation.DataTypeItem = dataTypeItem;
                }
                else
                {
                    // If the stored item is missing, the whole item is
                    // added as new using the caller's DataTypeItem unchanged. Audit fields are not
                    // generated for it.
                    Add(Item, false);
                }
            }
            // One save covers every updated item in the list. Items sent down the Add path have
            // already been saved by Add.
            _context.SaveChanges(false);
        }
        #endregion
        #region "Remove Data"
        /// <summary>
        /// Removes a single mobile forms AWA data item from the database.
        /// </summary>
        /// <param name="Item">The item to remove.</param>
        public void Remove(AwaItem Item)
        {
            Remove(new List<AwaItem>() { Item });
        }
        /// <summary>
        /// Removes a list of mobile forms AWA data items from the database.
        /// </summary>
        /// <param name="Items">The list of items to remove.</param>
        public void Remove(List<AwaItem> Items)
        {
            DataTypeItem dti = null;
            DataTypeItemValue dtv = null;

            try
            {
                // Change detection is off during the removals and is restored in finally even if
                // the save throws.
                _context.AutoDetectedChangesEnabled = false;

                // The item is found by its GUID, and the name and location rows by the pair (item
                // GUID, field GUID), passed to Find in that order. Each row is removed only if
                // found, so an unknown or partly stored item is skipped without error.
                foreach (AwaItem Item in Items)
                {
                    //remove the DATATYPEITEM...
                    dti = _context.DataTypeItems.Find(Item.DataTypeItemGUID);
                    if (dti != null)
                    {
                        _context.DataTypeItems.Remove(dti);
                    }

                    //remove the AWA NAME...
                    dtv = _context.DataTypeItemValues.Find(Item.DataTypeItemGUID, AwaNameDataTypeFieldGUID);
                    if (dtv != null)
                    {
                        _context.DataTypeItemValues.Remove(dtv);
                    }

                    //remove the AWA LOCATION...
                    dtv = _context.DataTypeItemValues.Find(new object[] { Item.DataTypeItemGUID, AwaLocationDataTypeFieldGUID } );
                    if (dtv != null)
                    {
                        _context.DataTypeItemValues.Remove(dtv);
                    }
                }

                // All removals in the list are saved in one call.
                _context.SaveChanges(false);
            }
            finally
            {
                _context.AutoDetectedChangesEnabled = true;
            }
        }
        #endregion

        /// <summary>
        /// The stored name-and-location items of this processor, shaped like the items read from a packet.
        /// </summary>
        private List<AwaItem> GetAwaList()
        {
            // The filter runs in the database and keeps items that have a name value whose field
            // belongs to a data type of this processor; after ToList the projection runs in
            // memory. A missing location becomes Guid.Empty. That equals the empty GUID ProcessXML
            // gives packet items with no location value, so such items can still pair up in its
            // join.
            return _context.DataTypeItems
                .Where(i => i.DataTypeItemValues.Any(v => v.DataTypeFieldGUID == AwaNameDataTypeFieldGUID
                                                          && v.DataTypeField.DataType.ProcessorGUID == DataTypeProcessorGUID))
                .ToList()
                .Select(i => new AwaItem
                {
                    DataTypeItemGUID = i.DataTypeItemGUID,
                    AwaValue = i.DataTypeItemValues.Where(v => v.DataTypeFieldGUID == AwaNameDataTypeFieldGUID).Select(v => v.Value).FirstOrDefault(),
                    LocationValueGUID = i.DataTypeItemValues.Where(v => v.DataTypeFieldGUID == AwaLocationDataTypeFieldGUID).Select(v => v.ValueGUID).FirstOrDefault() ?? Guid.Empty,
                    DataTypeItem = i
                })
                .ToList();
        }

        /// <summary>
        /// Retrieves a collection of AWA data items required for the TPS.
        /// </summary>
        /// <returns>Returns XML packet with DataTypes element.</returns>
        private XElement XmlGetDataTypeItems()
        {
            // get AWA Data Items for TPS processing
            var dtiv = (_context.DataTypeItemValues
                .Where(dv =>
                    dv.DataTypeField.TransmitFields == true
                    && dv.DataTypeField.Status == (short)StatusFlag.Active
                    && dv.DataTypeField.DataType.ProcessorGUID == DataTypeProcessorGUID)
                .Select(d => d));

            // create dataTypeItems XElement
            return new XElement("dataTypeItems",
                    new XAttribute("schemaID", "100"),
                    dtiv
                    .Select(d => d.DataTypeField.DataTypeGUID)
                    .Distinct()
                    .ToList()
                    .Select(dt =>
                        new XElement("dataItems",
                            new XAttribute("dataTypeGuid", dt.ToString().ToUpper()),
                            dtiv
                            .Where(d => d.DataTypeField.DataTypeGUID == dt)
                            .Select(x => new
                            {
                                x.DataTypeItemGUID,
                                x.DataTypeItem.Status,
                                x.DataTypeItem.CreatedDate,
                                x.DataTypeItem.ModifiedDate
                            })
                            .Distinct()
                            .ToList()
                            .Select(x =>
                                new XElement("dataItem",
                                    new XAttribute("guid", x.DataTypeItemGUID.ToString().ToUpper()),
                                    new XAttribute("status", x.Status),
                                    new XAttribute("createdDate", x.CreatedDate),
                                    (x.ModifiedDate != null) ? new XAttribute("modifiedDate", x.ModifiedDate) : null,
                                    new XElement("values",
                                        dtiv
                                        .Where(d => d.DataTypeItemGUID == x.DataTypeItemGUID)
                                        .ToList()
                                        .Select(d =>
                                            new XElement("value",
                                                new XAttribute("dataTypeFieldGuid", d.DataTypeField.DataTypeFieldGUID.ToString().ToUpper()),
                                                (d.ValueGUID == null) ?
                                                    d.Value :
                                                    d.ValueGUID.ToString().ToUpper()))),
                                    new XElement("aliases",
                                        _context.DataTypeItemAlias
                                        .Where(dtia => dtia.DataTypeItemGUID == x.DataTypeItemGUID)
                                        .ToList()
                                        .Select(dtia =>
                                            new XElement("alias",
                                                new XAttribute("guid", dtia.AliasGUID.ToString().ToUpper()))
                                            )))))));
        }

        /// <summary>
        /// Returns a string completing a date (ordinal suffix).
        /// </summary>
        /// <param name="day">Integer representing day of month.</param>
        /// <returns>String for ordinal suffix.</returns>
        private string GetDaySuffix(int day)
        {
            // Examples: 1, 21 and 31 give "st"; 2 and 22 give "nd"; 3 and 23 give "rd". Days 11,
            // 12, 13 and every other day fall to the default "th".
            switch (day)
            {
                case 1:
                case 21:
                case 31:
                    return "st";
                case 2:
                case 22:
                    return "nd";
                case 3:
                case 23:
                    return "rd";
                default:
                    return "th";
            }
        }

        /// <summary>
        /// Takes necessary data and generates the XML for EventLog.Description
        /// </summary>
        /// <param name="dataTypeFieldGUID">dataTypeFieldGuid for the current event.INJURY or TRAVEL</param>
        /// <param name="empName">employee's name.</param>
        /// <param name="siteName">site name.</param>
        /// <param name="activityName">activity name.</param>
        /// <param name="eventDate">time the event was logged.</param>
        /// <returns>returns a string to be inserted into EventLog Description.</returns>
        private string GenerateDescription(Guid dataTypeFieldGUID, string empName, string siteName, string activityName, DateTime eventDate)
        {
            // initialize variables
            string xmlResult = "";

            // process if injury report
            if (dataTypeFieldGUID == InjuryDataTypeFieldGUID)
            {
                // The %| and #| sequences are copied into the text unchanged. The site clause is
                // dropped when siteName is the "noSiteData" marker that GenerateEventLogsFromEvent
                // passes for an unknown site. Example: name X, site "Yard" and an event on day 22
                // give "X was Injured" wrapped in the font tokens, then " at the Yard location on
                // <weekday>, <month> 22nd.".
                xmlResult = string.Format(@"%|font color=*|red*|#|{0} was Injured%|/font#| {1}on {2:dddd, MMMM d}{3}.",
                    empName,
                    ((siteName == "noSiteData") ? "" : string.Format("at the {0} location ", siteName)),
                    eventDate,
                    GetDaySuffix(eventDate.Day)
                    );
            }

            // process if travel report
            if (dataTypeFieldGUID == TravelDataTypeFieldGUID)
            {
                // Placeholder {0} appears twice, so the employee name is in both sentences. Unlike
                // the injury text, the site clause is always present, so an unknown site reads "at
                // the noSiteData location". The time of day uses
                // DateTimeMethods.GetShortTimePattern.
                xmlResult = string.Format(@"%|font color=*|red*|#|{0}%|/font#| needs further explanation of the courtesy travel policy.  {0} indicated this on {1:dddd, MMMM d}{2} at {3} while at the {4} location.",
                    empName,
                    eventDate,
                    GetDaySuffix(eventDate.Day),
                    eventDate.ToString(DateTimeMethods.GetShortTimePattern),
                    siteName
                    );
            }

            // throw if no result processed
            if (xmlResult == "")
                throw new NotImplementedException(string.Format("GUID {0} is not implemented for EventLog Description processing.", dataTypeFieldGUID));

            // Reached only when the GUID matched the injury or travel field; any other GUID leaves
            // the text empty and throws above.
            return xmlResult;
        }

        /// <summary>
        /// Takes necessary data and generates the XML for EventLog.Title
        /// </summary>
        /// <param name="dataTypeFieldGUID">dataTypeFieldGuid for the current event.INJURY or TRAVEL</param>
        /// <returns>returns a string to be inserted into EventLog Title.</returns>
        private string GenerateTitle(Guid dataTypeFieldGUID)
        {
            // initialize variables
            string xmlResult = "";

            // process if injury report
            if (dataTypeFieldGUID == InjuryDataTypeFieldGUID)
            {
                xmlResult = @"Employee Injury";
            }

            // process if travel report
            if (dataTypeFieldGUID == TravelDataTypeFieldGUID)
            {
                xmlResult = @"Courtesy Travel";
            }

            // throw if no result processed
            if (xmlResult == "")
                throw new NotImplementedException(string.Format("GUID {0} is not implemented for EventLog Title processing.", dataTypeFieldGUID));

            // Like GenerateDescription, any GUID other than the injury or travel field throws
            // NotImplementedException instead of returning an empty title.
            return xmlResult;
        }

        /// <summary>
        /// Creates event logs for injury values equal to "1" and travel values equal to "0" in the
        /// packet, adds them to the shared context, and saves only if at least one was made.
        /// Returns true on success, including when neither kind is present. Any exception,
        /// including one rethrown by GenerateEventLogsFromEvent, is logged and turned into false.
        /// </summary>
        public bool ProcessImportantMessages(XmlDocument xmlIn, bool LastNameFirst)
        {
            // initialize variables
            bool rbool = false;

            // be safe
            try
            {
                // convert xmlIn to XDocument
                XDocument x = xmlIn.ToXDocument();

                // process mobile island injury
                var injuryLogs = GenerateEventLogsFromEvent(InjuryDataTypeFieldGUID, InjuryDataTypeFieldRawEventGUID, "1", (EventType)InjuryEventTypeID, EventLevel.Warning, ref x, LastNameFirst);

                // process mobile island travel
                var travelLogs = GenerateEventLogsFromEvent(TravelDataTypeFieldGUID, TravelDataTypeFieldRawEventGUID, "0", (EventType)TravelEventTypeID, EventLevel.Warning, ref x, LastNameFirst);

                // if we have injury logs add them to this disconnected DI.
                if (injuryLogs != null && injuryLogs.Count() > 0)
                {
                    // A null list means the packet had no matching value. An empty list means
                    // matches were found but none could be tied to a stored raw event, employee
                    // and session.
                    foreach (EventLog el in injuryLogs)
                    {
                        _context.EventLogs.Add(el);
                    }
                }

                // if we have travel logs add them to this disconnected DI.
                if (travelLogs != null && travelLogs.Count() > 0)
                {
                    foreach (EventLog el in travelLogs)
                    {
                        _context.EventLogs.Add(el);
                    }
                }

                // if we have either a travel or injury log save the current context
                if (
                    (injuryLogs != null && injuryLogs.Count() > 0) ||
                    (travelLogs != null && travelLogs.Count() > 0)
                    )
                {
                    // This save also writes any other changes already pending in the shared
                    // context.
                    _context.SaveChanges(false);
                }

                rbool = true;
            }
            catch (Exception e)
            {
                // Logged with an empty message; the caller only sees false.
                Log.Error(string.Empty, e);
                rbool = false;
            }

            return rbool;
        }

        #region "Profile Methods"

        /// <summary>
        /// Handles each packet value element whose dataTypeFieldGuid equals dataTypeFieldGUID and
        /// whose text equals valueExpected. It follows a sibling value in the same dataItem to a
        /// raw event GUID, then builds one EventLog from the stored raw event, session, time
        /// record, employee, site and activity. Returns null when no value element matches,
        /// otherwise a list that may be empty. Exceptions are logged and rethrown.
        /// </summary>
        public IEnumerable<EventLog> GenerateEventLogsFromEvent(Guid dataTypeFieldGUID, Guid dataTypeFieldRawEventGUID, string valueExpected, EventType eventType, EventLevel eventLevel, ref XDocument x, bool lastNameFirst)
        {
            // be safe
            try
            {
                // if no records found for this DataTypeFieldGUID we del with this data... return null
                if (
                    (from p in x.XPathSelectElements("/jobClockNET/packet/dataTypeItems/dataItems/dataItem/values/value")
                    where new Guid(p.Attribute("dataTypeFieldGuid").Value) == dataTypeFieldGUID
                         && p.Value == valueExpected
                    select p).Count() == 0
                    )
                {
                    // Returning null rather than an empty list signals that the packet held no
                    // matching value; ProcessImportantMessages checks for both.
                    return null;
                }

                // initialize variables
                List<EventLog> eventLogs = new List<EventLog>();
                // query our xml document and for this packet*(we only allow 1 per upload)... select element if the data type field guid on element (packet + dataTypeItems) matches and the value is true
                var packets = from p in x.XPathSelectElements("/jobClockNET/packet/dataTypeItems/dataItems/dataItem/values/value")
                              where new Guid(p.Attribute("dataTypeFieldGuid").Value) == dataTypeFieldGUID
                                   && p.Value == valueExpected
                              join XRED in x.XPathSelectElements("/jobClockNET/packet/sessions/session/rawEvents/rawEvent")
                                   on (from re in p.XPathSelectElements("../value")
                                       where new Guid(re.Attribute("dataTypeFieldGuid").Value) == dataTypeFieldRawEventGUID
                                       select new Guid(re.Value)).FirstOrDefault()
                                   equals new Guid(XRED.Attribute("guid").Value)
                                   into tmpXRED
                              from XrawEventData in tmpXRED.DefaultIfEmpty()
                              select new
                              {
                                  // Here p is the matching value element. Its sibling in the
                                  // dataTypeFieldRawEventGUID field gives a GUID (Guid.Empty if
                                  // absent), which is left-joined to the packet's rawEvent
                                  // elements by their guid attribute. A packet without that
                                  // rawEvent still yields a row, with XrawEventData null. Every
                                  // dataTypeFieldGuid attribute read here must parse as a GUID.
                                  dataTypeItem = p,
                                  XrawEventData
                              };


                // iterate over query results, save a row for each instance
                foreach (var packet in packets)
                {
                    // The raw event GUID is read again from the sibling value as text. The rest of
                    // the loop works from this text and the database.
                    string rawEventGuid = (from re in packet.dataTypeItem.XPathSelectElements("../value")
                                           where new Guid(re.Attribute("dataTypeFieldGuid").Value) == dataTypeFieldRawEventGUID
                                           select re.Value).FirstOrDefault();
                    Guid empGuid;
                    Guid siteGuid;
                    Guid actGuid;

                    RawEvents tmpRawEvent = null;
                    // With no raw event sibling, nothing is looked up and the row produces no log.
                    if (rawEventGuid != null)
                    {
                        // RawEventsGUID is a string compared with the lower-cased packet text, so
                        // matching depends on the stored text being lower-case. A raw event that
                        // is not stored produces no log.
                        tmpRawEvent = _context.RawEvents.FirstOrDefault(rev =>
                            rev.RawEventsGUID == rawEventGuid.ToLower()
                            );
                    }

                    if (tmpRawEvent != null)
                    {
                        // The session of the raw event. A missing session skips the row further
                        // down.
                        Session tmpSession = _context.Sessions.FirstOrDefault(se => se.SessionGUID == tmpRawEvent.SessionGUID);

                        // The first time record linked to the raw event, or null when there is
                        // none. With a time record, the employee, site, start date and activity
                        // come from it; otherwise they come from fields on the raw event.
                        TimeRecord tmpTimeRecord = _context.RawEventsTimeRecords.Where(retr => retr.RawEventsGUID == tmpRawEvent.RawEventsGUID).Select(retr => (retr.TimeRecord == null) ? (TimeRecord)null : retr.TimeRecord).FirstOrDefault();

                        // Without a time record, KeytabSerialNumber is parsed as the employee
                        // GUID. Text that is not a GUID throws, which is logged and rethrown.
                        empGuid = (tmpTimeRecord == null) ?
                            new Guid(tmpRawEvent.KeytabSerialNumber) :
                            tmpTimeRecord.EmployeeGuid;

                        Employee tmpEmployee = _context.Employees.FirstOrDefault(emp => emp.EmployeeGUID == empGuid);

                        // A missing employee or session skips this value without creating a log.
                        if (tmpEmployee == null || tmpSession == null)
                            continue;

                        // Site precedence: the time record's SiteGuid if set, else
                        // ClockSerialNumber parsed as a GUID, else Guid.Empty. When no site is
                        // found for the chosen GUID, the description uses "noSiteData".
                        siteGuid = (tmpTimeRecord == null || !tmpTimeRecord.SiteGuid.HasValue) ?
                            (tmpRawEvent.ClockSerialNumber == null) ? Guid.Empty : new Guid(tmpRawEvent.ClockSerialNumber) :
                            tmpTimeRecord.SiteGuid.Value;

                        Site tmpSite = _context.Sites.FirstOrDefault(site => site.SiteGUID == siteGuid);

                        // With a time record, its ActivityGuid must hold a value, because .Value
                        // throws otherwise. Without a time record, the raw event's ActivityGUID
                        // text is parsed.
                        actGuid = (tmpTimeRecord == null) ?
                            new Guid(tmpRawEvent.ActivityGUID) :
                            tmpTimeRecord.ActivityGuid.Value;

                        // The activity description, or "noActivityData", is passed to
                        // GenerateDescription. The log title is the fixed text set below, and the
                        // description is dated by the session date, not by ActionDate.
                        Activity tmpActivity = _context.Activities.FirstOrDefault(a => a.ActivityGUID == actGuid);
                        // generate employee display name
                        EventLog e = new EventLog()
                         {
                             ActionByGUID = tmpEmployee.EmployeeGUID,
                             ActionDate = (tmpTimeRecord == null) ? tmpRawEvent.TouchDate : (tmpTimeRecord.StartDate ?? Convert.ToDateTime("1/1/1970")),
                             ActionDeviceName = tmpSession.CollectorID,
                             ActionDeviceTypeID = tmpSession.CollectorType,
                             Application = tmpRawEvent.RawEventsType.Description,
                             Version = tmpSession.CollectorAppVersion,
                             Title = "MobileForms Field Report",
                             Description = GenerateDescription(dataTypeFieldGUID, StringManipulation.GenerateEmployeeDisplayName(lastNameFirst, tmpEmployee.Prefix, tmpEmployee.FirstName, tmpEmployee.MiddleName, tmpEmployee.LastName, tmpEmployee.Suffix), (tmpSite == null) ? "noSiteData" : tmpSite.Name, (tmpActivity == null) ? "noActivityData" : tmpActivity.Description, tmpSession.SessionDate),
                             EventLevelID = (short)eventLevel,
                             EventTypeID = (short)eventType,
                             EventCreatedDate = DateTime.Now
                         };

                        // add to return list
                        eventLogs.Add(e);
                    }
                }

                // return event logs back to caller....
                return eventLogs;
            }
            catch (Exception ex)
            {
                // log to system...
                Log.Error(ex.Message, ex);
                // rethrow exception...
                throw;
            }
        }

        /// <summary>
        /// Imports a packet's dataTypeItems for this processor's data types. Returns true when
        /// there is nothing to import or the import succeeds, and false after logging any
        /// exception.
        /// </summary>
        public bool ProcessXML(bool remoteLinx, Guid packetGUID, XmlDocument dataTypeItems, CollectorType deviceType, string deviceName, string appName, string version)
        {
            // initialize variables
            bool result = true;
            int cnt = 0;

            // be safe
            try
            {
                XDocument x = dataTypeItems.ToXDocument();

                // Counts dataItem elements whose parent dataItems carries a dataTypeGuid belonging
                // to one of this processor's data types. The data-type query sits inside an
                // in-memory filter, so it is sent to the database once per element. A missing or
                // malformed dataTypeGuid throws and ends in false.
                cnt = (from p in x.XPathSelectElements("/jobClockNET/packet/dataTypeItems/dataItems/dataItem")
                       where _context.DataTypes.Where(d => d.ProcessorGUID == DataTypeProcessorGUID).Select(d => d.DataTypeGUID)
                                .Contains(Guid.Parse(p.Parent.Attribute("dataTypeGuid").Value))
                       select p).Count();

                // With no items for this processor, nothing is written and the result is true.
                if (cnt == 0)
                {
                    result = true;
                }
                else
                {
                    // Progress is reported once, from 0 to the item count with current 0.
                    OnStatusEvent("Processing Mobile Forms Data", StatusType.Progress, 0, cnt, 0);

                    // An item counts as an AWA item when its first value belongs to the location
                    // or name field; all other items are handled further down as newIsland.
                    List<Guid> AWADefininitionGuids = new List<Guid>() { AwaLocationDataTypeFieldGUID, AwaNameDataTypeFieldGUID };

                    // This query is lazy and re-runs each time it is counted or joined below,
                    // re-reading the XML and the data types. Each item becomes an AwaItem whose
                    // DataTypeItem keeps the packet's GUID, creator, created date and storyboard
                    // version, with the given device name and type and status Active. The
                    // createdByGuid, createdDate and createdByStoryboardGuid attributes must be
                    // present and parseable.
                    var query = from p in x.XPathSelectElements("/jobClockNET/packet/dataTypeItems/dataItems/dataItem")
                                where _context.DataTypes.Where(d => d.ProcessorGUID == DataTypeProcessorGUID).Select(d => d.DataTypeGUID)
                                        .Contains(Guid.Parse(p.Parent.Attribute("dataTypeGuid").Value))
                                where AWADefininitionGuids.Contains(Guid.Parse(p.XPathSelectElement("values/value").Attribute("dataTypeFieldGuid").Value))
                                select new AwaItem()
                                {
                                    // A missing name value leaves AwaValue null. A missing
                                    // location value makes FirstOrDefault give Guid.Empty.
                                    DataTypeItemGUID = Guid.Parse(p.Attribute("guid").Value),
                                    AwaValue = (from v in p.XPathSelectElements("values/value")
                                                where Guid.Parse(v.Attribute("dataTypeFieldGuid").Value) == MobileFormsAwaQueryRepository.AwaNameDataTypeFieldGUID
                                                select v.Value).FirstOrDefault(),
                                    LocationValueGUID = (from v in p.XPathSelectElements("values/value")
                                                         where Guid.Parse(v.Attribute("dataTypeFieldGuid").Value) == MobileFormsAwaQueryRepository.AwaLocationDataTypeFieldGUID
                                                         select Guid.Parse(v.Value)).FirstOrDefault(),
                                    DataTypeItem = new DataTypeItem
                                    {
                                        DataTypeItemGUID = Guid.Parse(p.Attribute("guid").Value),
                                        CreatedByGUID = Guid.Parse(p.Attribute("createdByGuid").Value),
                                        CreatedDate = DateTime.Parse(p.Attribute("createdDate").Value),
                                        CreatedDeviceName = deviceName,
                                        CreatedDeviceTypeID = (short)deviceType,
                                        StoryBoardVersionGUID = Guid.Parse(p.Attribute("createdByStoryboardGuid").Value),
                                        Status = (short)StatusFlag.Active
                                    }
                                };

                    // Fallback when no packet item qualifies: every stored item is listed with
                    // both flags false, so it leads to no new items and no aliases.
                    var allXML =
                        from dAWA in GetAwaList()
                        select new
                        {
                            awaItem = dAWA,
                            xmlGUID = dAWA.DataTypeItemGUID,
                            createNew = false,
                            createAlias = false
                        };

                    if (query.Count() != 0)
                    {
                        // Left join of packet items to stored items on name text plus location
                        // GUID. Example: packet item P and stored item S have the same name and
                        // location. Then awaItem is S and createNew is false, and createAlias is
                        // true when the GUIDs differ and S has no alias equal to P's GUID. With no
                        // stored match, awaItem is P and createNew is true. If several stored
                        // items share the pair, P yields one row per match.
                        allXML =
                            from xAWA in query
                            join dbAWA in GetAwaList() on new { AwaName = xAWA.AwaValue, AwaLocation = xAWA.LocationValueGUID } equals new { AwaName = dbAWA.AwaValue, AwaLocation = dbAWA.LocationValueGUID }
                            into tmp
                            from dAWA in tmp.DefaultIfEmpty()
                            select new
                            {
                                awaItem = dAWA ?? xAWA,
                                xmlGUID = xAWA.DataTypeItemGUID,
                                createNew = dAWA == null,
                                createAlias = dAWA != null
                                              && dAWA.DataTypeItemGUID != xAWA.DataTypeItemGUID
                                              && dAWA.DataTypeItem.DataTypeItemAlias.Where(w => w.AliasGUID == xAWA.DataTypeItemGUID)
                                                    .Count() == 0
                            };
                    }

                    // Both newItems and newAliases are lazy. Each enumeration re-runs allXML and,
                    // through it, GetAwaList and the packet query.
                    IEnumerable<AwaItem> newItems =
                        (from a in allXML
                         where a.createNew == true
                         select a.awaItem);


                    // One alias row per packet item that matched a differently keyed stored item,
                    // linking the stored item to the packet GUID.
                    IEnumerable<DataTypeItemAlias> newAliases =
                        (from a in allXML
                         where a.createAlias == true
                         select new DataTypeItemAlias
                         {
                             // The alias belongs to the stored item and records the packet's GUID
                             // for the same name and location. The stored item is loaded so its
                             // ModifiedDate can be stamped.
                             DataTypeItemGUID = a.awaItem.DataTypeItemGUID,
                             AliasGUID = a.xmlGUID,
                             DataTypeItem = _context.DataTypeItems.Where(d => d.DataTypeItemGUID == a.awaItem.DataTypeItemGUID).FirstOrDefault()
                         });

                    // Adding an alias also marks its stored item as modified now, in UTC.
                    foreach (DataTypeItemAlias alias in newAliases)
                    {
                        alias.DataTypeItem.ModifiedDate = DateTime.UtcNow;
                        _context.DataTypeItemAlias.Add(alias);
                    }
                    // Aliases are saved before newIsland is read, because its join reads
                    // ViewDataTypeItemAlias from the database and needs these aliases to remap
                    // assignment values from this same packet.
                    _context.SaveChanges(false);

                    // Collects the non-AWA items of this processor's data types, those whose first
                    // value is not a name or location. The item's value in the
                    // AwaAssignmentDataTypeFieldGUID field is joined to an alias row whose
                    // AliasGUID equals it, ignoring rows where the alias equals the item's own
                    // GUID. Example: with the alias (stored S, alias P), an assignment value of P
                    // is stored as S; with no alias row, the value's own GUID is kept.
                    IEnumerable<DataTypeItem> newIsland =
                        (from el in x.XPathSelectElements("/jobClockNET/packet/dataTypeItems/dataItems/dataItem")
                         where _context.DataTypes.Where(d => d.ProcessorGUID == DataTypeProcessorGUID).Select(d => d.DataTypeGUID)
                                 .Contains(Guid.Parse(el.Parent.Attribute("dataTypeGuid").Value))

                         // using groupjoin so i can effectively perform an outer join on the alias table if no records
                         join va in (from dtia in _context.ViewDataTypeItemAlias
                                     where dtia.AliasGUID != dtia.DataTypeItemGUID
                                     select dtia)
                             on (from v in el.XPathSelectElements("values/value")
                                 where new Guid(v.Attribute("dataTypeFieldGuid").Value) == AwaAssignmentDataTypeFieldGUID
                                 select new Guid(v.Value)).FirstOrDefault() equals va.AliasGUID
                             into tmpVa
                         from aliases in tmpVa.DefaultIfEmpty()

                         where !AWADefininitionGuids.Contains(new Guid(el.XPathSelectElement("values/value").Attribute("dataTypeFieldGuid").Value))
                         select new DataTypeItem
                         {

                             // Each value row gets ValueGUID from ToGuid of its text, except
                             // assignment values mapped through an alias. Value keeps the text
                             // only when IsGuid is false for it.
                             DataTypeItemGUID = new Guid(el.Attribute("guid").Value),
                             CreatedByGUID = new Guid(el.Attribute("createdByGuid").Value),
                             CreatedDate = DateTime.Parse(el.Attribute("createdDate").Value),
                             CreatedDeviceName = deviceName,
                             CreatedDeviceTypeID = (short)deviceType,
                             StoryBoardVersionGUID = new Guid(el.Attribute("createdByStoryboardGuid").Value),
                             Status = (short)StatusFlag.Active,
                             DataTypeItemValues = el.XPathSelectElements("values/value").Select(v => new DataTypeItemValue
                             {
                                 DataTypeFieldGUID = new Guid(v.Attribute("dataTypeFieldGuid").Value),
                                 DataTypeItemGUID = new Guid(el.Attribute("guid").Value),
                                 Value = (v.Value.IsGuid()) ? null : v.Value,
                                 ValueGUID = (new Guid(v.Attribute("dataTypeFieldGuid").Value) == AwaAssignmentDataTypeFieldGUID) ? (aliases == null) ? v.Value.ToGuid() : (Guid?)aliases.DataTypeItemGUID : v.Value.ToGuid()
                             }).ToList<DataTypeItemValue>()
                         });

                    // New AWA items are added with autoGenCreatedBy false, keeping the packet's
                    // GUIDs and creator data. Add saves them itself and may replace _context for
                    // large batches, so the steps below use whichever context is current.
                    this.Add(newItems.ToList(), false);
                    try
                    {
                        _context.AutoDetectedChangesEnabled = false;

                        // Enumerating newIsland here runs its lookups. Items whose GUID Find
                        // already locates, stored or just added, are skipped, so a resent packet
                        // does not add them twice.
                        foreach (DataTypeItem dti in newIsland)
                        {
                            if (_context.DataTypeItems.Find(dti.DataTypeItemGUID) == null)
                                _context.DataTypeItems.Add(dti);
                        }
                    }
                    finally
                    {
                        // Change detection is restored even if the loop throws.
                        _context.AutoDetectedChangesEnabled = true;
                    }

                    // Saves the non-AWA items. The aliases and AWA items were saved earlier.
                    _context.SaveChanges(false);

                    // be safe
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one in Add or in a save, is logged and reported as false.
                // Saves made earlier in this method are not undone.
                Log.Error(string.Empty, ex);
                result = false;
            }
            return result;
        }

        #endregion
        
        /// <summary>
        /// Raises the Annotation event.
        /// </summary>
        /// <param name="Message">Status Message</param>
        /// <param name="StatusType">Progress</param>
        /// <param name="Min">Minimum</param>
        /// <param name="Max">Maximum</param>
        /// <param name="Current">Current</param>
        protected void OnStatusEvent(string Message, StatusType StatusType, Int32 Min, Int32 Max, Int32 Current)
        {
            //raise the event
            if (Status != null)
            {
                // Raised only when a handler is attached; min, max and current are passed through
                // unchanged.
                Status(this, new AddInsStatusEventArgs(Min, Max, Current, StatusType, Message));
            }
        }

        /// <summary>
        /// Occures when the status of Add-Ins has been updated.
        /// </summary>
        public event AddInsStatusEventHandler Status;

        /// <summary>
        /// Appends this processor's dataTypes element and then its dataTypeItems element to the
        /// /jobClockNET/packet node of doc, and returns the same document. The node must already
        /// exist, because SelectSingleNode would otherwise return null and AppendChild would throw.
        /// The dataTypeItems element groups values of active, transmitted fields by data type, then
        /// by item with status and dates, then lists each value (the upper-case ValueGUID when set,
        /// otherwise Value) and the item's aliases.
        /// </summary>
        public XmlDocument CollectXml(XmlDocument doc)
        {
            // get dataTypes
            XmlDocument xRef = RalsaTixHelper.XmlGetDataTypes(_context, DataTypeProcessorGUID).ToXmlDocument();
            // add dataTypes to packet element in existing xml document
            doc.SelectSingleNode("/jobClockNET/packet")
                    .AppendChild(doc.ImportNode(xRef.SelectSingleNode("/dataTypes"), true));

            // get dataTypeItems
            // add dataTypeItems to packet element in existing xml document
            doc.SelectSingleNode("/jobClockNET/packet")
                .AppendChild(doc.ImportNode(XmlGetDataTypeItems().ToXmlDocument().SelectSingleNode("/dataTypeItems"), true));

            // FieldSetter.CleanEmptyElements is run on the dataItems level first, then on the
            // value level.
            FieldSetter.CleanEmptyElements(doc, "/jobClockNET/packet/dataTypeItems/dataItems");
            FieldSetter.CleanEmptyElements(doc, "/jobClockNET/packet/dataTypeItems/dataItems/dataItem/values/value");

            return doc;
        }

        /// <summary>
        /// Removes Tasks from DataTypeItems based on AWAValue in custom DataType
        /// </summary>
        /// <param name="AwaValueGUID"></param>
        public void RemoveAwaTimeRecordAssignments(Guid AwaValueGUID)
        {
            // Deletes every DataTypeItem that has an AwaAssignmentDataTypeFieldGUID value equal to
            // AwaValueGUID. The query is enumerated in the loop, and all removals are saved
            // together, with change detection restored in finally.
            IQueryable<DataTypeItem> t = GetAwaTimeRecordAssignment(AwaValueGUID);
            try
            {
                _context.AutoDetectedChangesEnabled = false;
                foreach (DataTypeItem di in t)
                {
                    _context.DataTypeItems.Remove(di);
                }
                _context.SaveChanges(false);
            }
            finally
            {
                _context.AutoDetectedChangesEnabled = true;
            }
        }

        /// <summary>
        /// Retreive DataTypeItems by AWA Assignment
        /// </summary>
        /// <param name="AwaValueGUID"></param>
        /// <returns></returns>
        public IQueryable<DataTypeItem> GetAwaTimeRecordAssignment(Guid AwaValueGUID)
        {


            // The join yields one row per matching value, so an item holding the GUID in more than
            // one such value appears more than once. The result is an IQueryable and runs only
            // when enumerated.
            return from d in _context.DataTypeItems
                   join v in _context.DataTypeItemValues on d.DataTypeItemGUID equals v.DataTypeItemGUID
                   where v.DataTypeFieldGUID == MobileFormsAwaQueryRepository.AwaAssignmentDataTypeFieldGUID && v.ValueGUID == AwaValueGUID
                   select d;
        }

    }
}
