/*
 * Describes one clock device by serial number, device type text, status and creation date; TypeID
 * is the short value matching its ClockType.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class Clock
    {
        public System.Guid ClockGUID { get; set; }
        public string DeviceType { get; set; }
        public short TypeID { get; set; }
        public string SerialNumber { get; set; }
        public short Status { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public virtual ClockType ClockType { get; set; }
    }
}
