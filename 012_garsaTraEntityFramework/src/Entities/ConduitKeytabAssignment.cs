/*
 * Records a serial number issued under a conduit ID and session group, with an activity string and
 * the issue date.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class ConduitKeytabAssignment
    {
        public string ConduitID { get; set; }
        public string SerialNumber { get; set; }
        public string Activity { get; set; }
        public System.DateTime IssuedDate { get; set; }
        public string SessionGroupID { get; set; }
    }
}
