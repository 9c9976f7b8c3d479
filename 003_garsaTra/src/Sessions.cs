/*
 * Imports session data arriving as packet XML and manages a cached session-detail table.
 * ProcessXML strips namespaces, reads an optional device voltage, then hands each session node to
 * the data-layer Sessions class under one shared upload GUID, raising Status progress events. The
 * cached table in _sessions is filled by Load or LoadForArchive, grown by Add, written back by
 * Update, and released by Dispose or Clear. Load and LoadForArchive dispose the previous table
 * before replacing it.
 */
using System;
using System.Linq;
using System.Xml;
using System.Data;
using System.Windows.Forms;

using garsaTra.DataLayer;
using garsaTra.Logging;
using garsaTra.AddIns;
using garsaTra.Common;

namespace garsaTra
    {
    public class Sessions : IDataModifiable, IData, IDisposable
        {
        /// <summary>
        /// Null until Load, LoadForArchive or Add runs, and null again after Dispose or Clear;
        /// Items, DataTable and FindSessionGUID return or test this reference directly.
        /// </summary>
        private garsaTraDataSet.SessionDetailDataTable _sessions = null;

        public event AddInsStatusEventHandler Status;

        public Sessions()
            {
            }

        /// <summary>
        /// Returns true when every session node is accepted, including when there are none; returns
        /// false at the first node the data layer rejects, or when any exception is thrown and
        /// logged.
        /// </summary>
        public bool ProcessXML(Guid packetGUID, XmlDocument sessions, string deviceID)
            {
            bool OKToUpload = true;
            int Counter = 0;
            try
                {
                // remove the name space from the xml document so the xpath queries will work!
                sessions = XML.RemoveNameSpace(sessions);

                XmlNodeList sessionsNodes = sessions.SelectNodes("/jobClockNET/packet/sessions/session");
                short? deviceVoltage = null;
                // The voltage is passed on only when it parses as a short and is positive; "0",
                // "abc" or "40000" (too large for Int16) all leave it null.
                XmlNode device = sessions.SelectSingleNode("/jobClockNET/packet/device/voltage");
                if (device != null)
                    {
                    short _deviceVoltage = 0;
                    if (Int16.TryParse(device.InnerText, out _deviceVoltage))
                        if (_deviceVoltage > 0)
                            deviceVoltage = _deviceVoltage;
                    }

                // The first event reports Current 0, then each loop pass increments Counter before
                // raising, so three nodes report 0, 1, 2 and 3 against a Max of 3.
                OnStatusEvent("Processing Sessions", StatusType.Update, 0, sessionsNodes.Count, 0);
                DataLayer.Sessions DBSessions = new DataLayer.Sessions();
                // A single GUID is created per call, so every session in this packet is passed the
                // same upload session identifier.
                Guid UploadSessionGUID = Guid.NewGuid();
                foreach (XmlNode node in sessionsNodes)
                    {
                    OnStatusEvent("Processing Sessions", StatusType.Update, 0, sessionsNodes.Count, Counter += 1);
					
                    Log.Verbose("Session XML: {0}", node.OuterXml);

                    //process the session xml
                    OKToUpload = DBSessions.ProcessXML(packetGUID, UploadSessionGUID, node, deviceID, deviceVoltage);

                    // Stops at the first rejected node, and that false becomes the method's
                    // result.
                    if (!OKToUpload)
                        break;
                    
                    }//end Foreach
                DBSessions = null;
                }
            catch (Exception ex)
                {
                Log.Error(ex);
                OKToUpload = false;
                }

            return OKToUpload;
            }

        public void CollectXml(XmlDocument doc, Guid SessionGUID)
            {
            using (DataLayer.Sessions sessions = new DataLayer.Sessions())
                sessions.AddSessionXml(doc, SessionGUID);
            }

        #region OnStatusEvent

        protected void OnStatusEvent(string Message, StatusType StatusType, int Min, int Max, int Current)
            {
            // Status is null when nothing has subscribed, so the event is raised only when a
            // handler exists.
            if (Status != null)
                Status(this, new AddInsStatusEventArgs(Min, Max, Current, StatusType, Message));
            }

        #region IData Members

        public garsaTraDataSet.SessionDetailDataTable Items
            {
            get { return _sessions; }
            }

        public Guid FindSessionGUID(DateTime sessionDate)
            {
            Guid sessionGUID = Guid.Empty;

            if (this._sessions != null)
                {
                // The filter compares SessionDate against text formatted to whole seconds, so
                // 08:15:30.750 is matched as 08:15:30. The first match supplies the result;
                // Guid.Empty comes back when no table is loaded or nothing matches.
                DataRow[] matches = this._sessions.Select("SessionDate = '" +
                    sessionDate.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                if (matches.Length > 0)
                    sessionGUID = new Guid(matches[0]["SessionGUID"].ToString());
                }

            return sessionGUID;
            }

        #endregion

        #endregion

        #region Archiving

        public void LoadForArchive(DateTime EndDate)
            {
            // Releases any previously loaded table so that it is not left undisposed when the
            // field is overwritten.
            this.Dispose();

            DataLayer.Sessions dbSessions = new DataLayer.Sessions();
            this._sessions = dbSessions.LoadForArchive(EndDate);
            dbSessions = null;
            }

        public void DeleteAfterArchive(DateTime EndDate)
            {
            using (DataLayer.Sessions dbSessions = new DataLayer.Sessions())
                dbSessions.DeleteAfterArchive(EndDate);
            }

        #endregion

        #region IDataModifiable Members

        /// <summary>
        /// Clears all the data in the underlying data table
        /// </summary>
        public void Clear()
            {
            this.Dispose();
            }

        public DataTable DataTable
            {
            get { return this._sessions; }
            }

        public void Load()
            {
            this.Dispose();

            DataLayer.Sessions dbSessions = new DataLayer.Sessions();
            this._sessions = dbSessions.Load();
            dbSessions = null;
            }

        /// <summary>
        /// Releases only the cached table; the instance stays usable, because Load, LoadForArchive
        /// and Add all create a new table.
        /// </summary>
        public void Dispose()
            {
            if (this._sessions != null)
                {
                this._sessions.Dispose();
                this._sessions = null;
                }
            }

        public DataRow DataRow
            {
            get { return null; }
            }

        public void Delete()
            {
            }

        public void Update()
            {
            // Does nothing when no table has been loaded or added to.
            if (this._sessions != null)
                {
                DataLayer.Sessions dbSessions = new DataLayer.Sessions();
                dbSessions.Update(this._sessions);
                dbSessions = null;
                }
            }

        #endregion

        #region IDataAddable Members

        public void Add()
            {
            // does nothing
            }

        /// <summary>
        /// Creates the table on the first call. Each row gets a new GUID, a UtcNow timestamp, and
        /// empty, zero or default values for the fields not passed in. Convert.ToInt16 throws
        /// OverflowException when clockVoltage is above 32767.
        /// </summary>
        public void Add(DateTime sessionDate, string collectorID, short collectorType, DateTime collectorDate, string pcID, DateTime pcDate,
            string clockSerialNumber, DateTime clockDate, int clockVoltage, short clockTypeID)
            {
            //do we need a table
            if (this._sessions == null)
                this._sessions = DataLayer.Sessions.NewDataTable();

            _sessions.AddSessionDetailRow(Guid.NewGuid().ToString(), sessionDate, 0, collectorID, collectorType, String.Empty, String.Empty,
                collectorDate, clockSerialNumber, Convert.ToInt16(clockVoltage), clockTypeID, clockDate, pcID, pcDate,
                new DateTime(), new DateTime(), DateTime.UtcNow, 0, Guid.Empty, new DateTime(0));
            }

        #endregion

        #region IsModified
        public Boolean Changed
            {
            // GetChanges returns null when the table has no added, modified or deleted rows since
            // changes were last accepted, so the result is true only when such rows exist.
            get { return (_sessions.GetChanges() != null); }
            }
        #endregion
        }
    }
