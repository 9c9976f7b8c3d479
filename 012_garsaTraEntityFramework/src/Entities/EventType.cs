/*
 * Names one event type by a short ID, marks whether its messages are important, and lists the log
 * entries of that type.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EventType
    {
        public EventType()
        {
            this.EventLog = new List<EventLog>();
        }
    
        public short EventTypeID { get; set; }
        public string Description { get; set; }
        public bool ImportantMessage { get; set; }
    
        public virtual ICollection<EventLog> EventLog { get; set; }
    }
}
