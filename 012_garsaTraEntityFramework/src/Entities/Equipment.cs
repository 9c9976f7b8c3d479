/*
 * Describes one piece of equipment: number, name, description, alternate ID, rate, status and
 * notes, with optional links to an equipment type and a site. It implements IgarsaTraEntity and
 * carries created and modified audit fields. The constructor starts its alias, time-record and UDF
 * data collections as empty lists so they can be added to at once.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class Equipment : IgarsaTraEntity
    {
        public Equipment()
        {
            this.EquipmentAlias = new List<EquipmentAlias>();
            this.TimeRecordEquipment = new List<TimeRecordEquipment>();
            this.UDFEquipmentData = new List<UDFEquipmentData>();
        }
    
        public System.Guid EquipmentGUID { get; set; }
        public string EquipmentNumber { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Nullable, so equipment may have no type; it pairs with the EquipmentType navigation.
        /// </summary>
        public Nullable<System.Guid> EquipmentTypeGUID { get; set; }
        public string AlternateID { get; set; }
        /// <summary>
        /// A non-nullable decimal, so equipment with no rate set holds 0 rather than null.
        /// </summary>
        public decimal Rate { get; set; }
        public Nullable<System.Guid> SiteGUID { get; set; }
        public short Status { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public Nullable<short> CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.Guid> ModifiedByGUID { get; set; }
        public Nullable<short> ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        public string Notes { get; set; }
        
        public virtual EquipmentType EquipmentType { get; set; }
        public virtual Site Site { get; set; }
        public virtual ICollection<EquipmentAlias> EquipmentAlias { get; set; }
        public virtual ICollection<TimeRecordEquipment> TimeRecordEquipment { get; set; }
        public virtual ICollection<UDFEquipmentData> UDFEquipmentData { get; set; }
    }
}
