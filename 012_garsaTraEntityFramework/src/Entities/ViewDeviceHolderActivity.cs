/*
 * Flat record of one device issued to a holder for an activity. It combines device, holder and
 * activity details with issue and return dates, a return code, a status and a created date.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewDeviceHolderActivity
    {
        public Guid DeviceHolderActivityGUID { get; set; }

        public Guid DeviceGUID { get; set; }
        public string DeviceType { get; set; }
        public string DeviceSerialNumber { get; set; }
        /// <summary>
        /// DeviceTypeID can be null, but ActivityTypeID below is always present.
        /// </summary>
        public short? DeviceTypeID { get; set; }
        public string FamilyType { get; set; }

        public Guid HolderGUID { get; set; }
        public string HolderType { get; set; }
        public string HolderName { get; set; }
        public Guid ActivityGUID { get; set; }
        public string ActivityDescription { get; set; }
        public string ActivityType { get; set; }
        public short ActivityTypeID { get; set; }

        public DateTime IssuedDate { get; set; }
        /// <summary>
        /// ReturnedDate is nullable, so a row may carry no return date at all.
        /// </summary>
        public DateTime? ReturnedDate { get; set; }
        public string ReturnCode { get; set; }
        public short Status { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
