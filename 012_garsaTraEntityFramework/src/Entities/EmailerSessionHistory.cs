/*
 * Records one emailer session: its date, status, type, note, counts of sessions, events, keytab
 * assignments and employees, plus file size, file name and site description. Navigations reach the
 * status and type rows and the field notes, sessions and time records tied to it; the constructor
 * makes those three collections empty lists.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EmailerSessionHistory
    {
        public EmailerSessionHistory()
        {
            this.FieldNotes = new List<FieldNotes>();
            this.Session = new List<Session>();
            this.TimeRecord = new List<TimeRecord>();
        }
    
        public System.Guid EmailerSessionGUID { get; set; }
        public System.DateTime SessionDate { get; set; }
        /// <summary>
        /// A byte, matching the type of EmailerSessionStatus.SessionStatusID.
        /// </summary>
        public byte SessionStatusID { get; set; }
        public string Note { get; set; }
        public int SessionCount { get; set; }
        public int EventCount { get; set; }
        public int KeytabAssignmentCount { get; set; }
        public Nullable<int> EmployeeCount { get; set; }
        public long FileSize { get; set; }
        public string SiteDescription { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// A nullable short matching EmailerSessionType.EmailerSessionTypeID, so a session can have
        /// no type.
        /// </summary>
        public Nullable<short> EmailerSessionTypeID { get; set; }
        
        public virtual EmailerSessionStatus EmailerSessionStatus { get; set; }
        public virtual EmailerSessionType EmailerSessionType { get; set; }
        public virtual ICollection<FieldNotes> FieldNotes { get; set; }
        public virtual ICollection<Session> Session { get; set; }
        public virtual ICollection<TimeRecord> TimeRecord { get; set; }
    }
}
