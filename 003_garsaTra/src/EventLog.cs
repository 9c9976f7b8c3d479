/*
 * Builds one event log entry and writes it through the data layer, and offers static helpers that
 * query or change stored events. Add and Update both upsert the entry along with the logged-in
 * user, device type and device name from UserContext. The static helpers create their own
 * data-layer object on each call. Load and Delete do nothing.
 */
using System;
using System.Data;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTraDataLayer = garsaTra.DataLayer;

namespace garsaTra
{
    public class EventLog : IDataModifiable
    {
        public EventType EventType
        {
            get;
            set;
        }

        public EventLevel EventLevel
        {
            get;
            set;
        }


        public string Title
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string ResolutionURI
        {
            get;
            set;
        }


        public EventLog()
        { }

        public EventLog(EventType eventType, EventLevel eventLevel, string title, string description, string resolutionURI)
        {
            this.EventType  = eventType;
            this.EventLevel = eventLevel;
            this.Title = title;
            this.Description = description;
            this.ResolutionURI = resolutionURI;
        }

        /// <summary>
        /// Asks the data layer directly, without needing a loaded instance.
        /// </summary>
        public static bool HasImportantMessages()
        {
            garsaTraDataLayer.EventLog log = new garsaTraDataLayer.EventLog();

            return(log.HasImportantMessages());
        }

        public static void MarkCleared(Guid eventGUID)
        {
            garsaTraDataLayer.EventLog log = new garsaTraDataLayer.EventLog();

            // Marks the event cleared by passing true, with the current user and device recorded
            // alongside it.
            log.ChangeCleared(eventGUID, true, UserContext.LoggedInUser, (short)UserContext.DeviceType, UserContext.DeviceName);
        }

        public static void MarkResolved(Guid eventGUID)
        {
            garsaTraDataLayer.EventLog log = new garsaTraDataLayer.EventLog();

            log.ChangeResolution(eventGUID, UserContext.LoggedInUser, (short)UserContext.DeviceType, UserContext.DeviceName);
        }

        #region IDataModifiable Members

        /// <summary>
        /// Add goes through Update, because the data layer upserts the entry.
        /// </summary>
        public void Add()
        {
            this.Update();
        }

        public void Update()
        {
            garsaTraDataLayer.EventLog log = new garsaTraDataLayer.EventLog();

            // The enum values are cast to short for the data layer.
            log.Upsert((short)this.EventType, (short)this.EventLevel, this.Title, this.Description, this.ResolutionURI, UserContext.LoggedInUser, (short)UserContext.DeviceType, UserContext.DeviceName);

            log = null;
        }

        public void Delete()
        { }

        public bool Changed
        {
            get { return false; }
        }

        #endregion

        #region IData Members

        public DataRow DataRow
        {
            get { return null; }
        }

        public void Load()
        { }

        /// <summary>
        /// Resets to EventType.Any, EventLevel.Debug and empty strings.
        /// </summary>
        public void Clear()
        {
            this.EventType = EventType.Any;
            this.EventLevel = EventLevel.Debug;
            this.Title = string.Empty;
            this.Description = string.Empty;
            this.ResolutionURI = string.Empty;
        }

        public DataTable DataTable
        {
            get { return null; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        { }
        #endregion
    }
}
