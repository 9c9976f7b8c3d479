/*
 * Wraps device tables in three classes. DeviceActivities holds a device-activity table that
 * callers create with Load and fill with Add. Devices keeps serial numbers of one device type and
 * sends them as XML to each DataLayer.Devices call. DevicesAndHolders holds device-holder-activity
 * rows loaded by type, holder, never-assigned type or device history, and ProcessXML uses those
 * rows to add only the assignments a holder lacks. Dispose releases the held table and nulls the
 * field.
 */
using System;
using System.Data;
using System.Xml;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra {

    /// <summary>
    /// The IDataModifiable edit methods here do nothing, so rows enter only through the
    /// seven-argument Add.
    /// </summary>
    public class DeviceActivities : DataLayer.IDataModifiable {
        /// <summary>
        /// Null until Load runs and again after Dispose. Add needs Load first, or it throws
        /// NullReferenceException.
        /// </summary>
        private garsaTra.DataLayer.garsaTraDataSet.DeviceActivitiesDataTable _DeviceActivities;

        public DeviceActivities() {
        }

        public garsaTra.DataLayer.garsaTraDataSet.DeviceActivitiesDataTable Items {
            get {
                return _DeviceActivities;
            }
        }

        public void Clear() {
            if (_DeviceActivities != null) {
                _DeviceActivities.Clear();
                _DeviceActivities.AcceptChanges();
            }
        }
        public bool Changed {
            get { return false; }
        }
        public void Add() {
        }
        public void Add(Guid activityGUID, string activityDescription, ActivityType type, int activityColor, string serialNumber, DateTime issuedDate, Int16 validDate) {
            Log.Verbose("DeviceActivities.Add validDate = {0}", validDate);
            // Arguments follow the typed row method: description, GUID as a string, type as short,
            // colour, serial number, issued date and valid date. AcceptChanges straight after the
            // add marks the row unchanged, which fits Changed always returning false.
            _DeviceActivities.AddDeviceActivitiesRow(activityDescription, activityGUID.ToString(), (short) type, activityColor, serialNumber, issuedDate, validDate);
            _DeviceActivities.AcceptChanges();
        }
        public void Update() {
        }
        public void Delete() {
        }
        public DataRow DataRow {
            get { return null; }
        }
        public void Load() {
            _DeviceActivities = garsaTra.DataLayer.DeviceActivities.NewDataTable();
        }
        public DataTable DataTable {
            get { return Items; }
        }
        public void Dispose() {
            if (_DeviceActivities != null) {
                _DeviceActivities.Dispose();
                _DeviceActivities = null;
            }
        }
    } // DeviceActivities

    public class Devices : IDisposable {
        /// <summary>
        /// Holds serial numbers as strings, and 5 is only the starting capacity. Duplicates are
        /// allowed. Remove drops the first match only and does nothing when the value is absent.
        /// </summary>
        private System.Collections.ArrayList _devices = new System.Collections.ArrayList(5);
        /// <summary>
        /// Holds the result of the last CheckForDateConflicts. It is null before that call and
        /// after Clear or Dispose.
        /// </summary>
        private garsaTra.DataLayer.garsaTraDataSet.DeviceDateConflictsDataTable _conflicts;
        private DeviceType _type = DeviceType.Cards;

        public Devices(DeviceType type) {
            _type = type;
        } // constructor
        public Devices(DeviceType type, params string[] serialNumber) : this(type) {
            foreach (string sn in serialNumber)
                _devices.Add(sn);
        } // constructor
        public Devices(DeviceType type, XmlDocument devices) : this(type) {
            XmlNodeList nodes = devices.SelectNodes("/devices/device");
            foreach (XmlNode node in nodes)
                _devices.Add(node.InnerText);
        } // constructor
        public string this[int index] {
            get { return _devices[index].ToString(); }
            set { _devices[index] = value; }
        } 
        public garsaTra.DataLayer.garsaTraDataSet.DeviceDateConflictsDataTable Conflicts {
            get { return _conflicts; }
        }
        public DeviceType Type {
            get { return _type; }
            set { _type = value; }
        }
        public void Add(string serialNumber) {
            _devices.Add(serialNumber);
        }
        public void RemoveAt(int index) {
            _devices.RemoveAt(index);
        }
        public void Remove(string serialNumber) {
            _devices.Remove(serialNumber);
        }
        public void Clear() {
            _devices.Clear();
            // Dispose here releases only the conflicts table, so the instance stays usable for new
            // serial numbers.
            Dispose();
        }
        public void CheckForDateConflicts(Guid holderGUID, DateTime issuedDate) {
            DataLayer.Devices devices = new DataLayer.Devices();
            // The type is sent as its enum name and the serial list as the document from ToXml,
            // and the returned table replaces _conflicts.
            _conflicts = devices.GetConflicts(UserSettings.LastNameFirst, holderGUID, issuedDate, _type.ToString(), ToXml());
        }
        public void FixDateConflicts(Guid holderGUID, DateTime issuedDate) {
            DataLayer.Devices devices = new DataLayer.Devices();
            devices.FixDateConflicts(holderGUID, issuedDate, _type.ToString(), ToXml());
        }
        public void UpdateIssuedDate(DateTime issuedDate) {
            DataLayer.Devices devices = new DataLayer.Devices();
            devices.UpdateIssuedDate(issuedDate, _type.ToString(), ToXml());
        }
        public bool ValidIssuedDate(DateTime issuedDate) {
            DataLayer.Devices devices = new DataLayer.Devices();
            return devices.ValidIssuedDate(issuedDate, _type.ToString(), ToXml());
        }
        public XmlDocument ToXml() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(250);
            // For serials A1 and B2 this builds the declaration followed by <devices><device
            // sn="A1"/><device sn="B2"/></devices>, and for none it builds <devices></devices>.
            // Serials are concatenated without escaping, so one containing a double quote, an
            // ampersand or < makes LoadXml throw XmlException.
            sb.Append(@"<?xml version=""1.0"" encoding=""utf-8""?><devices>");
            foreach (string serialNumber in _devices)
                sb.Append(@"<device sn=""" + serialNumber + @"""/>");
            sb.Append("</devices>");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sb.ToString());
            return xmlDoc;

        }
        public void Dispose() {
            if (_conflicts != null) {
                _conflicts.Dispose();
                _conflicts = null;
            }
        }

    } // Devices

    public class DevicesAndHolders : DataLayer.IDataModifiable {
        private garsaTra.DataLayer.garsaTraDataSet.DeviceHolderActivityDataTable m_DeviceHolders;
        /// <summary>
        /// The parameterless Load and the lazy load in Items both use this type. Only the
        /// constructor and Load(DeviceType) change it.
        /// </summary>
        private DeviceType dt_Type = DeviceType.Terminals;

        public DevicesAndHolders() {
        } // construtor
        public DevicesAndHolders(DeviceType Type) {
            dt_Type = Type;
        } // construtor
        public bool ProcessXML(Guid holderGUID, HolderType holderType, XmlNode node) {
            bool success = true;
            try {
                // With no assignedDevice children the method returns true without loading or
                // writing anything.
                XmlNodeList nodeCol = node.SelectNodes("assignedDevices/assignedDevice");
                if (nodeCol != null && nodeCol.Count > 0) {
                    // Replaces the held table with the rows loaded for holderGUID. The duplicate
                    // test below searches these rows, and they remain in the table after the
                    // method returns.
                    Load(holderGUID, true);
                    using (garsaTra.Keytab kt = new Keytab()) {
                        using (Clock clock = new Clock()) {
                            using (HolderActivities ha = new HolderActivities()) {
                                foreach (XmlNode nd in nodeCol) {
                                    // A missing issuedDate or type attribute throws
                                    // NullReferenceException, and a bad date or type name throws
                                    // FormatException or ArgumentException. The catch below logs
                                    // the error and returns false, and Update is then skipped. The
                                    // type name is parsed case-insensitively.
                                    DateTime issuedDate = Convert.ToDateTime(nd.Attributes["issuedDate"].Value);
                                    string serialNumber = nd.InnerText;
                                    DeviceType type = (DeviceType)Enum.Parse(typeof(DeviceType), nd.Attributes["type"].Value, true);
                                    Guid activityGUID = Guid.Empty;
                                    // activityGuid is optional, and without it the assignment is
                                    // added with Guid.Empty.
                                    if (nd.Attributes["activityGuid"] != null)
                                        activityGUID = new Guid(nd.Attributes["activityGuid"].Value);
                                    // Single quotes are doubled for DataTable filter syntax, and
                                    // the type is matched by the first letter of its enum name,
                                    // for example Terminals becomes 'T' and Cards becomes 'C'.
                                    DataLayer.garsaTraDataSet.DeviceHolderActivityRow[] rows =
                                        (DataLayer.garsaTraDataSet.DeviceHolderActivityRow[])Items.Select(string.Format("DeviceSerialNumber='{0}' AND DeviceType='{1}'",
                                        serialNumber.Replace("'", "''"), type.ToString().Substring(0, 1)));
                                    // Only serial and type pairs missing from the loaded rows are
                                    // added. Items is not refreshed inside the loop, so two
                                    // identical nodes in one document both reach ha.Add.
                                    if (rows.Length == 0)
                                        ha.Add(holderType, holderGUID, type, serialNumber, activityGUID, issuedDate);
                                }
                                // Update runs only when pending changes exist, so a document whose
                                // devices are all assigned already writes nothing.
                                if (ha.DataTable != null && ha.DataTable.GetChanges() != null)
                                    ha.Update();
                            }
                        }
                    }
                }
            } catch (Exception e) {
                Log.Error(e);
                success = false;
            }

            return success;
        } // ProcessXML
        public void Delete() {
        }
        public void Update() {
        }
        public void Add() {
        }
        public DataRow DataRow {
            get { return null; }
        }
        public bool Changed {
            get { return false; }
        }
        public void Clear() {
        }
        public garsaTra.DataLayer.garsaTraDataSet.DeviceHolderActivityDataTable Items {
            get {
                // After Dispose, the next read reloads by dt_Type, even when a holder,
                // never-assigned or history load had filled the table before.
                if (m_DeviceHolders == null)
                    Load();
                return m_DeviceHolders;
            }
        }
        public DataTable DataTable {
            get {
                return Items;
            }
        }
        public void Load() {
            // Every loader disposes the current table first, so a table obtained earlier from
            // Items is no longer valid.
            Dispose();
            using (DataLayer.DevicesAndHolders holders = new DataLayer.DevicesAndHolders()) {
                m_DeviceHolders = holders.Load(UserSettings.LastNameFirst, dt_Type.ToString());
            }
        }
        public void Load(DeviceType Type) {
            dt_Type = Type;
            Load();
        }
        public void Load(Guid Guid, bool Holder) {
            Dispose();
            using (DataLayer.DevicesAndHolders holders = new DataLayer.DevicesAndHolders()) {
                m_DeviceHolders = holders.Load(UserSettings.LastNameFirst, Guid, Holder);
            }
        }

        /// <summary>
        /// Uses the given type without storing it in dt_Type, so a later lazy reload still uses the
        /// stored type.
        /// </summary>
        public void LoadNeverAssigned(DeviceType type) {
            Dispose();
            using (DataLayer.DevicesAndHolders holders = new DataLayer.DevicesAndHolders()) {
                m_DeviceHolders = holders.LoadNeverAssigned(type.ToString());
            }
        }

        public void LoadHistory(Guid deviceGUID) {
            Dispose();
            using (DataLayer.DeviceHolderActivities dha = new DataLayer.DeviceHolderActivities()) {
                m_DeviceHolders = dha.LoadByDeviceGUID(UserSettings.LastNameFirst, deviceGUID);
            }
        }
        public void Dispose() {
            if (m_DeviceHolders != null) {
                m_DeviceHolders.Dispose();
                m_DeviceHolders = null;
            }
        }
    } // DevicesAndHolders
} // garsaTra
