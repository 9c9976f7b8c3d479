/*
 * Links an alias GUID to a piece of equipment, with a navigation back to the Equipment row.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EquipmentAlias
    {
        public System.Guid EquipmentGUID { get; set; }
        public System.Guid AliasGUID { get; set; }
    
        public virtual Equipment Equipment { get; set; }
    }
}
