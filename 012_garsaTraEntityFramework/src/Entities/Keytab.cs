/*
 * Describes one keytab by GUID with device type text, a short type ID, serial number, status and
 * creation date, plus a navigation to its KeytabType.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class Keytab
    {
        public System.Guid KeytabGUID { get; set; }
        public string DeviceType { get; set; }
        public short TypeID { get; set; }
        public string SerialNumber { get; set; }
        public short Status { get; set; }
        public System.DateTime CreatedDate { get; set; }
    
        public virtual KeytabType KeytabType { get; set; }
    }
}
