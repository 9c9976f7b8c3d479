/*
 * Names an entity type by a short ID and lists the event log entries that refer to it; the
 * constructor starts that list empty.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EntityType
    {
        public EntityType()
        {
            this.EventLog = new List<EventLog>();
        }
    
        public short EntityTypeID { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<EventLog> EventLog { get; set; }
    }
}
