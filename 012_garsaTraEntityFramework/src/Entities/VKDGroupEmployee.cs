/*
 * Entity linking a VKDGroup to an Employee by GUID, with an optional device serial number, a short
 * model number and navigations to both sides.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class VKDGroupEmployee
    {
        public Guid VKDGroupGUID { get; set; }
        
        public Guid EmployeeGUID { get; set; }

        public long? DeviceSerialNumber { get; set; }
        
        public short ModelNumber { get; set; }

        public virtual Employee Employee { get; set; }

        public virtual VKDGroup VKDGroup { get; set; }
    }
}
