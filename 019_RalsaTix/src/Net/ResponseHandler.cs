/*
 * Parses a jobClockNET XML response as a stream of parser callbacks and passes each recognised
 * element to the ResponseData helpers, which build objects and write them through one shared
 * database connection. StartDocument opens that connection and starts a timer. StartElement and
 * EndElement keep a slash-separated path of the current element and pick the ResponseData call by
 * exact path match. Each handled start pushes an object and a text buffer onto two stacks, and the
 * matching end pops them, so an element's End call gets the same object its Start produced, plus
 * the text gathered in between. If the packet's createdDate equals the last refresh date,
 * everything below the packet element is skipped. EndDocument closes the connection, logs timing
 * and any leftover state, and turns the error messages that were received into ErrorCode.
 */
using System;
using System.Data.SqlServerCe;
using System.Collections;
using System.Text;
using RalsaTix.Net.XmlParsers;
using garsaTra.CF.Util;
using garsaTra.CF.Data;

namespace RalsaTix.Net
{
    /// <summary>
	/// Implementation of the XML parse content handler to parse the jobClockNET response.
	/// </summary>
	class ResponseHandler : ContentHandler
    {
        /// <summary>
        /// Objects for the open elements, innermost on top; a Start call's result sits here until
        /// the matching EndElement pops it.
        /// </summary>
        private Stack _elementStack;
        /// <summary>
        /// One StringBuilder per open element, pushed and popped in step with _elementStack, so
        /// text never leaks between nesting levels.
        /// </summary>
        private Stack _characterStack;
        /// <summary>
        /// Starts true and is only ever set to false, when the packet's createdDate matches the
        /// stored last refresh date; nothing in this class sets it back.
        /// </summary>
        private bool _processPacket;
        /// <summary>
        /// Environment.TickCount value taken in StartDocument, used by EndDocument to log the parse
        /// time.
        /// </summary>
        private int _startMs;
        /// <summary>
        /// Path of the open elements inside the jobClockNET root, e.g.
        /// "/jobClockNET/packet/sites/site"; it is empty before the root starts and after it ends.
        /// </summary>
        private string _xpath;
        /// <summary>
        /// Connection opened in StartDocument and handed to the ResponseData calls that take it; it
        /// stays null until then and is set back to null by CleanUp.
        /// </summary>
        private SqlCeConnection _conn;
        /// <summary>
        /// Zero unless EndDocument finds error messages, in which case it holds the number parsed
        /// from the last one's Name.
        /// </summary>
        private int _errorCode;
        /// <summary>
        /// Filled by ResponseData.StartMessagesMessage, which also gets _errorMessages and decides
        /// which of the two lists a message goes to.
        /// </summary>
        private TupleList _infoMessages;
        private TupleList _errorMessages;
        private DateTime _packetCreatedDate;
        /// <summary>
        /// Supplied by the caller and passed to the Start calls for top-level records, so the
        /// caller can read the counts after parsing.
        /// </summary>
        private SyncCounts _receiveCounts;

        /// <summary>
        /// XML response error code = 0 for success.
        /// </summary>
        public int ErrorCode { get { return _errorCode; } }

        /// <summary>
        /// Creation date for the xml response packet.
        /// </summary>
        public DateTime PacketCreatedDate { get { return _packetCreatedDate; } }
        
        /// <summary>
        /// Receive count structure to indicate how many valid records were received.
        /// </summary>
        public SyncCounts ReceiveCounts { get { return _receiveCounts; } }
        
        /// <summary>
        /// Any informational message received in the response message tag.
        /// </summary>
        public String InfoMessages
        {
            // Joins the Value of every info tuple in list order with no separator; "A" and "B"
            // give "AB", and an empty list gives "".
            get
            {
                var sb = new StringBuilder();
                foreach (Tuple tuple in _infoMessages)
                {
                    sb.Append(tuple.Value);
                }
                return sb.ToString();
            }
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="receiveCounts">Used to count the received packet info</param>
        public ResponseHandler(SyncCounts receiveCounts)
        {
            // Every field is given a known state here, so a handler used without StartDocument
            // still has empty stacks, an empty path and a null connection.
            _elementStack = new Stack();
            _characterStack = new Stack();
            _processPacket = true;
            _startMs = 0;
            // Must be "" and not null, because StartElement, Characters and EndElement call
            // StartsWith on it before anything else.
            _xpath = "";
            _conn = null;
            _errorCode = 0;
            _infoMessages = new TupleList();
            _errorMessages = new TupleList();
            // DateTime.MinValue stays in place when the response has no packet element.
            _packetCreatedDate = DateTime.MinValue;
            _receiveCounts = receiveCounts;
        }
        
        #region XPath for packets
        /// <summary>
        /// Appends "/name", so "/jobClockNET" plus "packet" becomes "/jobClockNET/packet".
        /// </summary>
        private void AddToXpath(string elementName)
        {
            _xpath += String.Format("/{0}", elementName);
        }

        /// <summary>
        /// Undoes AddToXpath by cutting the last "/name" off the end of the path; an empty path is
        /// left as it is.
        /// </summary>
        private void RemoveFromXpath(string elementName)
        {
            if (_xpath == null || _xpath.Length == 0)
                return;
            // A closing tag whose name does not end the path means the start and end callbacks are
            // out of step, and this stops parsing with a SAXParseException.
            if (!_xpath.ToString().EndsWith(elementName))
            {
                throw new SAXParseException(String.Format("XPath error: [{0}], [{1}]", _xpath, elementName));
            }

            // Removes elementName.Length + 1 characters, the name plus its slash;
            // "/jobClockNET/packet" (length 19) minus "packet" removes 7 characters starting at
            // index 12, which leaves "/jobClockNET".
            _xpath = _xpath.Remove(_xpath.Length - (elementName.Length + 1), elementName.Length + 1);
        }
        #endregion

        /// <summary>
        /// Signals the start of the document handler.
        /// </summary>
        public void StartDocument()
        {
            // The connection has to be open before any element callback, because record Start and
            // End calls receive _conn; it stays open until CleanUp.
            _conn = new SqlCeConnection(DataContext.Instance.ConnectionString);
            _conn.Open();
            // Timer start for the parse-time line that EndDocument logs.
            _startMs = Environment.TickCount;
        }

        /// <summary>
        /// Signals the start of an element in the document.
        /// </summary>
        /// <param name="uri">The Namespace URI, or the empty string if the
        /// element has no Namespace URI or if Namespace processing is not
        /// being performed.</param>
        /// <param name="localName">The local name (without prefix), or the
        /// empty string if Namespace processing is not being performed.</param>
        /// <param name="qName">The qualified name (with prefix), or the
        /// empty string if qualified names are not available.</param>
        /// <param name="attributes">The attributes attached to the element, never null.</param>
        public void StartElement(string uri, string localName, string qName, Attributes attributes)
        {
            // Filter out anything which are not relevant to jobClockNET (mayby deeper processing is necessary when not in Ultra Slim version)
            if (!_xpath.StartsWith("/jobClockNET") && !localName.Equals("jobClockNET"))
                return;

            // Add the new element to our XPath
            AddToXpath(localName);

            // Is it ok to keep processing packet?
            if (!_processPacket && _xpath.StartsWith("/jobClockNET/packet/"))
                return;

            // Note: the pattern is to create an object for any element, fill it with any available data,
            //       and save the object to the database in the EndElement() method.
            object objForCharacters = null;

            //
            // Get Our parent object - we always have one that we can reference
            //
            if (_elementStack.Count > 0)
                objForCharacters = _elementStack.Peek();

            //
            // Create the relevant object depending on the XPath
            //
            if (_xpath.Equals("/jobClockNET/packet"))
            {
                // Stored for the PacketCreatedDate property; this branch does not replace
                // objForCharacters, so the object pushed for packet is the root's placeholder.
                _packetCreatedDate = ResponseData.GetAttributeDateTime(attributes.getValue("createdDate"));

                // Read once for each packet element and compared by exact DateTime equality below.
                DateTime lastRefreshDate = AppSettings.Instance.LastRefreshDate;
                // A matching date means this packet's contents are skipped; only the path keeps
                // being tracked for its descendants, in StartElement and EndElement.
                if (_packetCreatedDate == lastRefreshDate)
                {
                    _processPacket = false;
                    _processPacket = false;
                    // The log entry is the only visible trace of a skipped packet apart from the
                    // unchanged receive counts.
                    LogFile.Instance.AddInfo("Sync:PacketIgnored");
                }
            }
            // Messages
            else if (_xpath.Equals("/jobClockNET/messages/message"))
            {
                // Gets both message lists; the object it returns is finished by EndMessagesMessage
                // with the element's text.
                objForCharacters = ResponseData.StartMessagesMessage(attributes, _infoMessages, _errorMessages);
            }
            // PACKET: Activities
            else if (_xpath.Equals("/jobClockNET/packet/activities/activity"))
            {
                // Each top-level record Start gets _receiveCounts and no parent object, so it
                // starts a new record with no link to what is on the stack.
                objForCharacters = ResponseData.StartPacketActivitiesActivity(attributes, _receiveCounts);
            }
            else if (_xpath.Equals("/jobClockNET/packet/activities/activity/aliases/alias"))
            {
                // The alias object is built from the activity object that is on top of the stack.
                objForCharacters = ResponseData.StartPacketActivitiesActivityAliasesAlias(attributes, objForCharacters, _conn);
            }
            else if (_xpath.Equals("/jobClockNET/packet/activities/activity/languages"))
            {
                // The languages container takes no parent here; it is linked to its activity only
                // at its end, through _elementStack.Peek().
                objForCharacters = ResponseData.StartPacketActivitiesActivityLanguages();
            }
            else if (_xpath.Equals("/jobClockNET/packet/activities/activity/languages/language"))
            {
                // The parent passed here is the languages container pushed one level up.
                objForCharacters = ResponseData.StartPacketActivitiesActivityLanguagesLanguage(attributes, objForCharacters);
            }
            // PACKET: Application
            else if (_xpath.Equals("/jobClockNET/packet/application"))
            {
                // Child elements of application have their own Start calls, so name and version
                // each get their own object, built from the application object.
                objForCharacters = ResponseData.StartPacketApplication();
            }
            else if (_xpath.Equals("/jobClockNET/packet/application/name"))
            {
                objForCharacters = ResponseData.StartPacketApplicationName(objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/application/version"))
            {
                objForCharacters = ResponseData.StartPacketApplicationVersion(objForCharacters);
            }
            // PACKET: Data Types
            else if (_xpath.Equals("/jobClockNET/packet/dataTypes/dataType"))
            {
                // Child field elements get this dataType object as their parent.
                objForCharacters = ResponseData.StartPacketDataTypesDataType(attributes);
            }
            else if (_xpath.Equals("/jobClockNET/packet/dataTypes/dataType/field"))
            {
                objForCharacters = ResponseData.StartPacketDataTypesDataTypeField(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/dataTypes/dataType/field/relations/relation"))
            {
                objForCharacters = ResponseData.StartPacketDataTypesDataTypeFieldRelationsRelation(attributes, objForCharacters);
            }
            // PACKET: Data Type Items
            else if (_xpath.Equals("/jobClockNET/packet/dataTypeItems/dataItems"))
            {
                objForCharacters = ResponseData.StartPacketDataTypeItemsDataItems(attributes);
            }
            else if (_xpath.Equals("/jobClockNET/packet/dataTypeItems/dataItems/dataItem"))
            {
                // A dataItem gets its dataItems parent, the connection and the receive counts; its
                // aliases and values are built from it.
                objForCharacters = ResponseData.StartPacketDataTypeItemsDataItemsDataItem(attributes, objForCharacters, _conn, _receiveCounts);
            }
            else if (_xpath.Equals("/jobClockNET/packet/dataTypeItems/dataItems/dataItem/aliases/alias"))
            {
                objForCharacters = ResponseData.StartPacketDataTypeItemsDataItemsDataItemAliasesAlias(attributes, objForCharacters, _conn);
            }
            else if (_xpath.Equals("/jobClockNET/packet/dataTypeItems/dataItems/dataItem/values/value"))
            {
                objForCharacters = ResponseData.StartPacketDataTypeItemsDataItemsDataItemValuesValue(attributes, objForCharacters);
            }
            // PACKET: Daylight Settings Time
            else if (_xpath.Equals("/jobClockNET/packet/daylightSavingsTime"))
            {
                // The start, end and delta children have no Start branch, so they push this same
                // object again and their End calls fill it in.
                objForCharacters = ResponseData.StartPacketDaylightSavingsTime(attributes);
            }
            // PACKET: Employees
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee"))
            {
                // Leaf children such as firstName or pin have no Start branch, so each of them
                // pushes this employee object again, and their End calls write into it.
                objForCharacters = ResponseData.StartPacketEmployeesEmployee(attributes, _receiveCounts);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/address"))
            {
                objForCharacters = ResponseData.StartPacketEmployeesEmployeeAddress(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/address/geoCoordinate"))
            {
                // Employees and sites share this Start call, since their geoCoordinate elements
                // have the same shape.
                objForCharacters = ResponseData.StartAnyAddressGeoCoordinate(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/aliases/alias"))
            {
                objForCharacters = ResponseData.StartPacketEmployeesEmployeeAliasesAlias(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/assignedDevices/assignedDevice"))
            {
                // Assigned devices receive the employee as parent and the receive counts.
                objForCharacters = ResponseData.StartPacketEmployeesEmployeeAssignedDevicesAssignedDevice(attributes, objForCharacters, _receiveCounts);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/contactInformation"))
            {
                objForCharacters = ResponseData.StartPacketEmployeesEmployeeContactInformation(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/contactInformation/contact"))
            {
                // Employees and sites share this contact Start call.
                objForCharacters = ResponseData.StartAnyContactInformationContact(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/security/roles/role"))
            {
                // Employee roles get the connection, unlike the employee's own aliases.
                objForCharacters = ResponseData.StartPacketEmployeesEmployeeSecurityRolesRole(attributes, objForCharacters, _conn);
            }
            // PACKET: Equip
            else if (_xpath.Equals("/jobClockNET/packet/equipment/equip"))
            {
                // Equipment records count into _receiveCounts like the other top-level records.
                objForCharacters = ResponseData.StartPacketEquipmentEquip(attributes, _receiveCounts);
            }
            else if (_xpath.Equals("/jobClockNET/packet/equipment/equip/aliases/alias"))
            {
                objForCharacters = ResponseData.StartPacketEquipmentEquipAliasesAlias(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/equipment/equip/type"))
            {
                // The type element has a Start call, so its End call at the closing tag receives
                // the type object and not the equip.
                objForCharacters = ResponseData.StartPacketEquipmentEquipType(attributes, objForCharacters);
            }
            // PACKET: Groups
            else if (_xpath.Equals("/jobClockNET/packet/groups/group"))
            {
                // Group members and aliases are built from this group object.
                objForCharacters = ResponseData.StartPacketGroupsGroup(attributes, _receiveCounts);
            }
            else if (_xpath.Equals("/jobClockNET/packet/groups/group/aliases/alias"))
            {
                objForCharacters = ResponseData.StartPacketGroupsGroupAliasesAlias(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/groups/group/members/member"))
            {
                objForCharacters = ResponseData.StartPacketGroupsGroupMembersMember(attributes, objForCharacters, _conn);
            }
            // PACKET: Security
            else if (_xpath.Equals("/jobClockNET/packet/security/roles/role"))
            {
                // The packet-level security role gets no parent object, only the attributes and
                // the connection.
                objForCharacters = ResponseData.StartPacketSecurityRolesRole(attributes, _conn);
            }
            // PACKET: Settings
            else if (_xpath.Equals("/jobClockNET/packet/settings"))
            {
                // The parent here is the root's placeholder object, because neither the root nor
                // packet replaces objForCharacters.
                objForCharacters = ResponseData.StartPacketSettings(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/settings/setting"))
            {
                objForCharacters = ResponseData.StartPacketSettingsSetting(attributes, objForCharacters);
            }
            // PACKET: Sites
            else if (_xpath.Equals("/jobClockNET/packet/sites/site"))
            {
                // Site leaf fields such as name and number reuse this site object the same way
                // employee fields do.
                objForCharacters = ResponseData.StartPacketSitesSite(attributes, _receiveCounts);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/address"))
            {
                objForCharacters = ResponseData.StartPacketSitesSiteAddress(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/aliases/alias"))
            {
                objForCharacters = ResponseData.StartPacketSitesSiteAliasesAlias(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/address/geoCoordinate"))
            {
                objForCharacters = ResponseData.StartAnyAddressGeoCoordinate(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/assignedDevices/assignedDevice"))
            {
                objForCharacters = ResponseData.StartPacketSitesSiteAssignedDevicesAssignedDevice(attributes, objForCharacters, _receiveCounts);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/contactInformation"))
            {
                objForCharacters = ResponseData.StartPacketSitesSiteContactInformation(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/contactInformation/contact"))
            {
                objForCharacters = ResponseData.StartAnyContactInformationContact(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/includedCostCodes/includedCostCode"))
            {
                // Included cost codes get the site object and the connection.
                objForCharacters = ResponseData.StartPacketSitesSiteIncludedCostCodesIncludedCostCode(attributes, objForCharacters, _conn);
            }
            // PACKET: Storyboards
            else if (_xpath.Equals("/jobClockNET/packet/storyboards/storyboard"))
            {
                // Storyboards take only attributes; the pages container is linked to this object
                // when pages ends.
                objForCharacters = ResponseData.StartPacketStoryboardsStoryboard(attributes);
            }
            else if (_xpath.Equals("/jobClockNET/packet/storyboards/storyboard/pages"))
            {
                objForCharacters = ResponseData.StartPacketStoryboardsStoryboardPages();
            }
            // PACKET: System
            else if (_xpath.Equals("/jobClockNET/packet/system/licenses"))
            {
                // The parent is the object pushed for system, which has no branch of its own and
                // so carries the root's placeholder down.
                objForCharacters = ResponseData.StartPacketSystemLicenses(attributes, objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/system/licenses/license"))
            {
                objForCharacters = ResponseData.StartPacketSystemLicensesLicense(attributes, objForCharacters);
            }

            //
            // Handle page elements
            //
            if (_xpath.StartsWith("/jobClockNET/packet/storyboards/storyboard/pages/page"))
            {
                // This is a separate if and not part of the chain above, so it runs for page and
                // for every element below it, with localName telling them apart; none of the
                // exact-match branches cover these paths.
                objForCharacters = ResponseData.StartPacketStoryboardsStoryboardPagesPage(attributes, objForCharacters, localName);
            }

            // Nothing to do? Use default
            if (objForCharacters == null)
            {
                // Reached for the root, where the stack is empty, or when a Start call returned
                // null; a placeholder keeps the stacks in step so that EndElement can always pop.
                objForCharacters = new object();
            }

            // Unmatched elements push their parent again, which is how leaf elements hand their
            // text to the enclosing record in EndElement.
            _elementStack.Push(objForCharacters);
            // A fresh buffer per element, so text inside a child element never mixes with its
            // parent's text.
            _characterStack.Push(new StringBuilder());
        }

        /// <summary>
        /// Signals characters scanned by the parser.
        /// </summary>
        /// <param name="s">The characters parsed.</param>
        public void Characters(string s)
        {
            // Filter out anything which are not relevant to jobClockNET (mayby deeper processing is necessary when not in Ultra Slim version)
            if (!_xpath.StartsWith("/jobClockNET"))
                return;

            // Is it ok to keep processing packet?
            if (!_processPacket && _xpath.StartsWith("/jobClockNET/packet/"))
                return;

            // Got object from StartElement()
            StringBuilder sb = (StringBuilder)_characterStack.Peek();
            // A parser can deliver one text node over several calls, and this joins the pieces for
            // EndElement.
            sb.Append(s);
        }

        /// <summary>
        /// Signals the end of an element.
        /// </summary>
        /// <param name="uri">The Namespace URI, or the empty string if the
        /// element has no Namespace URI or if Namespace processing is not
        /// being performed..</param>
        /// <param name="localName">The local name (without prefix), or the
        /// empty string if Namespace processing is not being performed.</param>
        /// <param name="qName">The qualified name (with prefix), or the
        /// empty string if qualified names are not available.</param>
        public void EndElement(string uri, string localName, string qName)
        {
            // Filter out anything which are not relevant to jobClockNET (mayby deeper processing is necessary when not in Ultra Slim version)
            if (!_xpath.StartsWith("/jobClockNET"))
                return;

            // Is it ok to keep processing packet?
            if (!_processPacket && _xpath.StartsWith("/jobClockNET/packet/"))
            {
                // The matching StartElement pushed nothing for a skipped element, so only the path
                // is trimmed and the stacks are left alone.
                RemoveFromXpath(localName);
                return;
            }

            // Got object from StartElement()
            object objForCharacters = _elementStack.Pop();
            // Popped together with the object so both stacks stay at the same depth.
            StringBuilder sb = (StringBuilder)_characterStack.Pop();
            // Empty for elements that had no text, and the End calls below get it as it stands,
            // whitespace included.
            String inner = sb.ToString();

            // Messages
            if (_xpath.Equals("/jobClockNET/messages/message"))
            {
                // Gives the message its text after StartMessagesMessage has filed it into one of
                // the two lists.
                ResponseData.EndMessagesMessage(objForCharacters, inner);
            }
            // PACKET: Activities
            else if (_xpath.Equals("/jobClockNET/packet/activities/activity"))
            {
                // Record-level End calls get the connection, so the object built from the Start
                // call and its children can be written at the closing tag.
                ResponseData.EndPacketActivitiesActivity(objForCharacters, _conn);
            }
            // PACKET: Activity color
            else if (_xpath.Equals("/jobClockNET/packet/activities/activity/color"))
            {
                // Color has no Start branch, so objForCharacters here is the activity object.
                ResponseData.EndPacketActivitiesActivityColor(objForCharacters, inner);
            }
            // PACKET: Activity comment
            else if (_xpath.Equals("/jobClockNET/packet/activities/activity/comment"))
            {
                // One comment handler serves activities, employees, equipment and sites, because
                // in each case the popped object is the enclosing record.
                ResponseData.EndAnyComment(objForCharacters, inner);
            }
            // PACKET: Activity description
            else if (_xpath.Equals("/jobClockNET/packet/activities/activity/description"))
            {
                ResponseData.EndPacketActivitiesActivityDescription(objForCharacters, inner);
            }
            // PACKET: Activity languages
            else if (_xpath.Equals("/jobClockNET/packet/activities/activity/languages"))
            {
                // After the pop, the top of the stack is the activity object, which is passed as
                // the languages container's owner.
                ResponseData.EndPacketActivitiesActivityLanguages(objForCharacters, _elementStack.Peek());
            }
            else if (_xpath.Equals("/jobClockNET/packet/activities/activity/languages/language"))
            {
                // The object here is the one from StartPacketActivitiesActivityLanguagesLanguage,
                // and inner is its text.
                ResponseData.EndPacketActivitiesActivityLanguagesLanguage(objForCharacters, inner);
            }
            // PACKET: Activity number
            else if (_xpath.Equals("/jobClockNET/packet/activities/activity/number"))
            {
                ResponseData.EndPacketActivitiesActivityNumber(objForCharacters, inner);
            }
            // PACKET: Application
            else if (_xpath.Equals("/jobClockNET/packet/application"))
            {
                // Application End takes no connection, unlike the record-level End calls.
                ResponseData.EndPacketApplication(objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/application/name"))
            {
                ResponseData.EndPacketApplicationName(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/application/version"))
            {
                ResponseData.EndPacketApplicationVersion(objForCharacters, inner);
            }
            // PACKET: Data Type Items
            else if (_xpath.Equals("/jobClockNET/packet/dataTypeItems/dataItems/dataItem"))
            {
                // The dataItem is finished with the connection after its aliases and values, which
                // end before it does.
                ResponseData.EndPacketDataTypeItemsDataItemsDataItem(objForCharacters, _conn);
            }
            else if (_xpath.Equals("/jobClockNET/packet/dataTypeItems/dataItems/dataItem/values/value"))
            {
                // Value End calls also get the connection, unlike most leaf End calls.
                ResponseData.EndPacketDataTypeItemsDataItemsDataItemValuesValue(objForCharacters, inner, _conn);
            }
            // PACKET: Data Types
            else if (_xpath.Equals("/jobClockNET/packet/dataTypes/dataType"))
            {
                // A dataType ends after all of its fields, whose End calls ran earlier with the
                // connection.
                ResponseData.EndPacketDataTypesDataType(objForCharacters, _conn);
            }
            else if (_xpath.Equals("/jobClockNET/packet/dataTypes/dataType/field"))
            {
                ResponseData.EndPacketDataTypesDataTypeField(objForCharacters, _conn);
            }
            else if (_xpath.Equals("/jobClockNET/packet/dataTypes/dataType/field/relations/relation"))
            {
                ResponseData.EndPacketDataTypesDataTypeFieldRelationsRelation(objForCharacters, _conn);
            }
            // PACKET: Daylight Settings Time
            else if (_xpath.Equals("/jobClockNET/packet/daylightSavingsTime"))
            {
                // Runs after start, end and delta, which close first and have written into the
                // same object.
                ResponseData.EndPacketDaylightSavingsTime(objForCharacters, _conn);
            }
            else if (_xpath.Equals("/jobClockNET/packet/daylightSavingsTime/start"))
            {
                ResponseData.EndPacketDaylightSavingsTimeStart(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/daylightSavingsTime/end"))
            {
                ResponseData.EndPacketDaylightSavingsTimeEnd(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/daylightSavingsTime/delta"))
            {
                ResponseData.EndPacketDaylightSavingsTimeDelta(objForCharacters, inner);
            }
            // PACKET: Employees
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee"))
            {
                // By this point every leaf child has filled in the employee object, and nested
                // objects such as address and contacts have been through their own End calls.
                ResponseData.EndPacketEmployeesEmployee(objForCharacters, _conn);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/address/address1"))
            {
                // The address branch pushed its own object, so these shared EndAnyAddress calls
                // fill in the address and not the employee.
                ResponseData.EndAnyAddressAddress1(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/address/address2"))
            {
                ResponseData.EndAnyAddressAddress2(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/address/city"))
            {
                ResponseData.EndAnyAddressCity(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/address/country"))
            {
                ResponseData.EndAnyAddressCountry(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/address/geoCoordinate/latitude"))
            {
                // Latitude and longitude write into the object returned by
                // StartAnyAddressGeoCoordinate, while radius is a direct child of address.
                ResponseData.EndAnyAddressLatitude(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/address/geoCoordinate/longitude"))
            {
                ResponseData.EndAnyAddressLongitude(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/address/radius"))
            {
                ResponseData.EndAnyAddressRadius(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/address/state"))
            {
                ResponseData.EndAnyAddressState(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/address/zip"))
            {
                ResponseData.EndAnyAddressZip(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/assignedDevices/assignedDevice"))
            {
                // inner is the text of the assignedDevice element.
                ResponseData.EndPacketEmployeesEmployeeAssignedDevicesAssignedDevice(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/comment"))
            {
                ResponseData.EndAnyComment(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/contactInformation/contact"))
            {
                ResponseData.EndAnyContact(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/dateOfBirth"))
            {
                // The date arrives as the element's raw text, and the End call receives it
                // unconverted.
                ResponseData.EndPacketEmployeesEmployeeDateOfBirth(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/firstName"))
            {
                ResponseData.EndPacketEmployeesEmployeeFirstName(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/hireDate"))
            {
                ResponseData.EndPacketEmployeesEmployeeHireDate(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/languageID"))
            {
                ResponseData.EndPacketEmployeesEmployeeLanguageId(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/lastName"))
            {
                ResponseData.EndPacketEmployeesEmployeeLastName(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/middleName"))
            {
                ResponseData.EndPacketEmployeesEmployeeMiddleName(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/number"))
            {
                ResponseData.EndPacketEmployeesEmployeeNumber(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/photo"))
            {
                // The photo arrives as element text and is passed on without change.
                ResponseData.EndPacketEmployeesEmployeePhoto(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/pin"))
            {
                ResponseData.EndPacketEmployeesEmployeePin(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/employees/employee/suffix"))
            {
                ResponseData.EndPacketEmployeesEmployeeSuffix(objForCharacters, inner);
            }
            // PACKET: Equip
            else if (_xpath.Equals("/jobClockNET/packet/equipment/equip"))
            {
                // Ends the equip record with the connection after its leaf fields are set.
                ResponseData.EndPacketEquipmentEquip(objForCharacters, _conn);
            }
            else if (_xpath.Equals("/jobClockNET/packet/equipment/equip/alternateID"))
            {
                ResponseData.EndPacketEquipmentEquipAlternateId(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/equipment/equip/comment"))
            {
                ResponseData.EndAnyComment(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/equipment/equip/description"))
            {
                ResponseData.EndPacketEquipmentEquipDescription(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/equipment/equip/name"))
            {
                ResponseData.EndPacketEquipmentEquipName(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/equipment/equip/number"))
            {
                ResponseData.EndPacketEquipmentEquipNumber(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/equipment/equip/photos/photo"))
            {
                // Photos has no Start branch, so each photo's text goes to the equip object.
                ResponseData.EndPacketEquipmentEquipPhotosPhoto(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/equipment/equip/siteGuid"))
            {
                ResponseData.EndPacketEquipmentEquipSiteGuid(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/equipment/equip/type"))
            {
                // Receives the object from StartPacketEquipmentEquipType together with its text
                // and the connection.
                ResponseData.EndPacketEquipmentEquipType(objForCharacters, inner, _conn);
            }
            // PACKET: Groups
            else if (_xpath.Equals("/jobClockNET/packet/groups/group"))
            {
                // Members and aliases have already been through their own Start calls before the
                // group ends.
                ResponseData.EndPacketGroupsGroup(objForCharacters, _conn);
            }
            else if (_xpath.Equals("/jobClockNET/packet/groups/group/name"))
            {
                ResponseData.EndPacketGroupsGroupName(objForCharacters, inner);
            }
            // PACKET: Settings
            else if (_xpath.Equals("/jobClockNET/packet/settings"))
            {
                // Closes the settings container after every setting has ended.
                ResponseData.EndPacketSettings(objForCharacters);
            }
            else if (_xpath.Equals("/jobClockNET/packet/settings/setting"))
            {
                // Each setting object gets its text as its value.
                ResponseData.EndPacketSettingsSetting(objForCharacters, inner);
            }
            // PACKET: Sites 
            else if (_xpath.Equals("/jobClockNET/packet/sites/site"))
            {
                // Site End follows the same pattern as employee End, with the shared address and
                // contact helpers filling nested objects first.
                ResponseData.EndPacketSitesSite(objForCharacters, _conn);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/address/address1"))
            {
                ResponseData.EndAnyAddressAddress1(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/address/address2"))
            {
                ResponseData.EndAnyAddressAddress2(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/address/city"))
            {
                ResponseData.EndAnyAddressCity(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/address/country"))
            {
                ResponseData.EndAnyAddressCountry(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/address/geoCoordinate/latitude"))
            {
                ResponseData.EndAnyAddressLatitude(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/address/geoCoordinate/longitude"))
            {
                ResponseData.EndAnyAddressLongitude(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/address/radius"))
            {
                ResponseData.EndAnyAddressRadius(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/address/state"))
            {
                ResponseData.EndAnyAddressState(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/address/zip"))
            {
                ResponseData.EndAnyAddressZip(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/assignedDevices/assignedDevice"))
            {
                ResponseData.EndPacketSitesSiteAssignedDevicesAssignedDevice(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/comment"))
            {
                ResponseData.EndAnyComment(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/contactInformation/contact"))
            {
                ResponseData.EndAnyContact(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/contactName"))
            {
                ResponseData.EndPacketSitesSiteContactName(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/name"))
            {
                ResponseData.EndPacketSitesSiteName(objForCharacters, inner);
            }
            else if (_xpath.Equals("/jobClockNET/packet/sites/site/number"))
            {
                ResponseData.EndPacketSitesSiteNumber(objForCharacters, inner);
            }
            // PACKET: Storyboards
            else if (_xpath.Equals("/jobClockNET/packet/storyboards/storyboard"))
            {
                // Runs after pages, whose End call has already linked the pages object to this
                // storyboard.
                ResponseData.EndPacketStoryboardsStoryboard(objForCharacters, _conn);
            }
            else if (_xpath.Equals("/jobClockNET/packet/storyboards/storyboard/pages"))
            {
                // After the pop, Peek returns the storyboard object, which the pages End call
                // receives together with the connection.
                ResponseData.EndPacketStoryboardsStoryboardPages(objForCharacters, _conn, _elementStack.Peek());
            }
            // PACKET: System
            else if (_xpath.Equals("/jobClockNET/packet/system/licenses"))
            {
                // Closes the licenses container; license elements have no End branch.
                ResponseData.EndPacketSystemLicenses(objForCharacters);
            }
            // PACKET: Storyboards pages
            if (_xpath.StartsWith("/jobClockNET/packet/storyboards/storyboard/pages/page"))
            {
                // Like the page case in StartElement, this is a plain if, so it also runs for page
                // elements and their descendants with their own text and localName.
                ResponseData.EndPacketStoryboardsStoryboardPagesPage(objForCharacters, inner, localName);
            }

            // The path is trimmed last, so every check above compared against the path of the
            // element that is closing.
            RemoveFromXpath(localName);
        }

        /// <summary>
        /// Runs once parsing finishes and is the point where the handler's state is checked and its
        /// results are final.
        /// </summary>
        public void EndDocument()
        {
            // The connection is closed before the checks, so none of the logging below can leave
            // it open.
            CleanUp();

            // A nonzero count means some start had no matching end, for example when the input
            // stopped partway through an element.
            if (_elementStack.Count > 0)
            {
                LogFile.Instance.AddError(String.Format("Element stack not empty: {0}", _elementStack.Count));
            }
            if (_characterStack.Count > 0)
            {
                LogFile.Instance.AddError(String.Format("Character stack not empty: {0}", _elementStack.Count));
            }
            // The path should be empty once the root has closed; anything left names the elements
            // that were still open.
            if (_xpath.Length > 0)
            {
                LogFile.Instance.AddError(String.Format("XPath not empty: {0}", _xpath));
            }

            // Milliseconds divided by 1000.0; a 2500 ms parse is logged as "XmlParse:2.5s".
            LogFile.Instance.AddInfo(String.Format("XmlParse:{0}s", (Environment.TickCount - _startMs) / 1000.0));

            // Log errors
            foreach (Tuple tuple in _errorMessages)
            {
                LogFile.Instance.AddError(tuple.Value);
                // A Name that is not an integer makes int.Parse throw a FormatException here.
                _errorCode = int.Parse(tuple.Name);
            }
        }

        /// <summary>
        /// Public, so a caller can close the connection when parsing stops early; it can be called
        /// more than once because it nulls the field.
        /// </summary>
        public void CleanUp()
        {
            if (_conn != null)
            {
                // Closing and then nulling the field makes a second call do nothing.
                _conn.Close();
                _conn = null;
            }
        }

        /// <summary>
        /// No-op; the parser's locator is not used, and this member and the ones after it are empty
        /// handlers for parser events this class ignores.
        /// </summary>
        public void SetDocumentLocator(Locator locator)
        {
        }

        public void ProcessingInstruction(string target, string data)
        {
        }

        public void StartPrefixMapping(string prefix, string uri)
        {
        }

        public void EndPrefixMapping(string prefix)
        {
        }

        /// <summary>
        /// Ignorable whitespace is dropped and never reaches the character buffers.
        /// </summary>
        public void IgnorableWhitespace(char[] ch, int start, int end)
        {
        }

        public void SkippedEntity(string name)
        {
        }

        private delegate void MethodInvoker();
    }
}
