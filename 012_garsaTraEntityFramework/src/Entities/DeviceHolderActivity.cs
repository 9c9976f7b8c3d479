/*
 * Records one issue of a device to a holder for an activity, along with the issue and return
 * dates, a return code and a status. The serial number is not an auto-property. It lives in a
 * private field, is exposed read-only, and changes only through SetDeviceSerialNumber.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace garsaTra.EntityFramework.Entities
{
    public class DeviceHolderActivity
    {
        /// <summary>
        /// Starts as an empty string rather than null, so DeviceSerialNumber returns empty text
        /// until SetDeviceSerialNumber runs.
        /// </summary>
        private String _serialNumber = String.Empty;

        public String DeviceSerialNumber
        {
            get { return this._serialNumber; }
        }
        public void SetDeviceSerialNumber(String SerialNumber)
        {
            this._serialNumber = SerialNumber;
        }

        public Guid DeviceHolderActivityGUID { get; set; }
        public Guid DeviceGUID { get; set; }
        public string DeviceType { get; set; }
        public Guid HolderGUID { get; set; }
        public string HolderType { get; set; }
        public Guid ActivityGUID { get; set; }
        public DateTime IssuedDate { get; set; }
        public DateTime? ReturnedDate { get; set; }
        public string ReturnCode { get; set; }
        public short Status { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public virtual Activity Activity { get; set; }
    }
}
