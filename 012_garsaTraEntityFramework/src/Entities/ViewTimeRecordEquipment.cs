/*
 * Flat row that links a time record to one piece of equipment. It carries the equipment's number,
 * name, description, notes, type, alternate ID, rate, site, status and audit fields.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewTimeRecordEquipment
    {
        public Guid TimeRecordGUID { get; set; }
        public Guid EquipmentGUID { get; set; }
        public string EquipmentNumber { get; set; }
        public string EquipmentName { get; set; }
        public string EquipmentDescription { get; set; }
        public string Notes { get; set; }
        public Guid? EquipmentTypeGUID { get; set; }
        public string AlternateID { get; set; }
        /// <summary>
        /// Rate is a decimal that is always present, while the equipment type and site GUIDs below
        /// may be null.
        /// </summary>
        public decimal Rate { get; set; }
        public Guid? SiteGUID { get; set; }
        public short Status { get; set; }
        public DateTime CreatedDate { get; set; }
        public Guid? CreatedByGUID { get; set; }
        public short? CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public Guid? ModifiedByGUID { get; set; }
        public short? ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
    }
}
