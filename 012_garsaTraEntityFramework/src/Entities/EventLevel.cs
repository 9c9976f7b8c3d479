/*
 * Names one event level by a short ID and lists the event log entries at that level; the
 * constructor starts the list empty.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EventLevel
    {
        public EventLevel()
        {
            this.EventLog = new List<EventLog>();
        }
    
        public short EventLevelID { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<EventLog> EventLog { get; set; }
    }
}
