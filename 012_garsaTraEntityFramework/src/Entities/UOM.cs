/*
 * Unit of measure with a description and a short status code. Its created and modified fields
 * record the date, a user GUID, a device type and a device name. Materials lists the materials
 * tied to the unit.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public class UOM : IgarsaTraEntity
    {
        #region Constructors
        /// <summary>
        /// Materials starts empty, so a new unit can take materials without a null check.
        /// </summary>
        public UOM()
        {
            Materials = new List<Material>();
        }
        #endregion

        #region Properties
        public Guid UOMGUID { get; set; }
        public string Description { get; set; }
        public short Status { get; set; }
        public DateTime CreatedDate { get; set; }
        public Guid? CreatedByGUID { get; set; }
        public short? CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public Guid? ModifiedByGUID { get; set; }
        public short? ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        
        public virtual ICollection<Material> Materials { get; set; }
        #endregion
    }
}
