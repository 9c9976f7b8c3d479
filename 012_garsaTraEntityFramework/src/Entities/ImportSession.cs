/*
 * Records one import session by GUID with the computer name, user name and date, and lists the raw
 * event time records tied to it; the constructor starts that list empty.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class ImportSession
    {
        public ImportSession()
        {
            this.RawEventsTimeRecord = new List<RawEventsTimeRecord>();
        }
    
        public System.Guid ImportSessionGUID { get; set; }
        public string ComputerName { get; set; }
        public string UserName { get; set; }
        public System.DateTime Date { get; set; }
    
        public virtual ICollection<RawEventsTimeRecord> RawEventsTimeRecord { get; set; }
    }
}
