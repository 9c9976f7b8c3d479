/*
 * Names one emailer session type by a short ID and lists the history rows of that type; the
 * constructor starts that list empty.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EmailerSessionType
    {
        public EmailerSessionType()
        {
            this.EmailerSessionHistory = new List<EmailerSessionHistory>();
        }
    
        public short EmailerSessionTypeID { get; set; }
        public string SessionType { get; set; }
    
        public virtual ICollection<EmailerSessionHistory> EmailerSessionHistory { get; set; }
    }
}
