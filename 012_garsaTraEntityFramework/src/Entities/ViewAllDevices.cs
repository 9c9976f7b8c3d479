/*
 * Flat device row with a GUID, a serial number, a type name with its short type ID, and a status
 * code.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewAllDevices
    {
        public Guid DeviceGUID { get; set; }
        public string SerialNumber { get; set; }

        public string DeviceType { get; set; }
        public short TypeID { get; set; }
        
        public short Status { get; set; }
    }
}
