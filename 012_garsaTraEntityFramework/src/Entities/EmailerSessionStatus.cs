/*
 * Names one session status by a byte ID and lists the session history rows in that status; the
 * constructor starts that list empty.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EmailerSessionStatus
    {
        public EmailerSessionStatus()
        {
            this.EmailerSessionHistory = new List<EmailerSessionHistory>();
        }
    
        public byte SessionStatusID { get; set; }
        public string StatusDescription { get; set; }
    
        public virtual ICollection<EmailerSessionHistory> EmailerSessionHistory { get; set; }
    }
}
