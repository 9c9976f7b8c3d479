/*
 * Records one logged event: its level, type, creation and action dates, an optional entity it
 * concerns, title, description, extra data, and the application and version that raised it.
 * Separate groups of fields note who cleared the event, who resolved it and who last changed it,
 * each with a date, person GUID, device type and device name. Navigations reach the EntityType,
 * EventLevel and EventType rows.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EventLog
    {
        public System.Guid EventGUID { get; set; }
        public short EventLevelID { get; set; }
        public short EventTypeID { get; set; }
        public System.DateTime EventCreatedDate { get; set; }
        /// <summary>
        /// EntityTypeID and EntityGUID are both nullable, so an event need not concern any entity.
        /// </summary>
        public Nullable<short> EntityTypeID { get; set; }
        public Nullable<System.Guid> EntityGUID { get; set; }
        public string Description { get; set; }
        public System.DateTime ActionDate { get; set; }
        public Nullable<System.Guid> ActionByGUID { get; set; }
        public Nullable<short> ActionDeviceTypeID { get; set; }
        public string ActionDeviceName { get; set; }
        public string OtherData { get; set; }
        public string Application { get; set; }
        public string Version { get; set; }
        public Nullable<System.Guid> PacketGUID { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// A long rather than a bool, while ClearedDate and the other cleared fields stay nullable
        /// beside it.
        /// </summary>
        public long Cleared { get; set; }
        public Nullable<System.DateTime> ClearedDate { get; set; }
        public Nullable<System.Guid> ClearedByGUID { get; set; }
        public Nullable<short> ClearedDeviceTypeID { get; set; }
        public string ClearedDeviceName { get; set; }
        public string ResolutionURI { get; set; }
        public Nullable<System.DateTime> ResolutionDate { get; set; }
        public Nullable<System.Guid> ResolutionByGUID { get; set; }
        public Nullable<short> ResolutionDeviceTypeID { get; set; }
        public string ResolutionDeviceName { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.Guid> ModifiedByGUID { get; set; }
        public Nullable<short> ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
    
        public virtual EntityType EntityType { get; set; }
        public virtual EventLevel EventLevel { get; set; }
        public virtual EventType EventType { get; set; }
    }
}
