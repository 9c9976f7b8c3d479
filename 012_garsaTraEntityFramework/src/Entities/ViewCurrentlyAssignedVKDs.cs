/*
 * Flat row that joins a holder, typed by the HolderType string, to an activity and a device. Each
 * of the three comes with a GUID and readable text.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewCurrentlyAssignedVKDs
    {
        public Guid HolderGUID { get; set; }
        public string HolderType { get; set; }
        public string HolderName { get; set; }
        public Guid ActivityGUID { get; set; }
        public string ActivityDescription { get; set; }
        public Guid DeviceGUID { get; set; }
        public string DeviceType { get; set; }
        public string DeviceSerialNumber { get; set; }
    }
}
