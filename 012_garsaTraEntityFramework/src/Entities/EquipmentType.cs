/*
 * Names an equipment type by GUID with a description and status, and lists the equipment of that
 * type; the constructor starts that list empty.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EquipmentType
    {
        public EquipmentType()
        {
            this.Equipment = new List<Equipment>();
        }
    
        public System.Guid EquipmentTypeGUID { get; set; }
        public string Description { get; set; }
        public short Status { get; set; }
    
        public virtual ICollection<Equipment> Equipment { get; set; }
    }
}
