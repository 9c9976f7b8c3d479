/*
 * Describes one group by GUID with a name, optional status, kind and list position, audit fields
 * and an optional parent GUID, with a navigation to its GroupKind.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class Group
    {
        public Nullable<short> Status { get; set; }
        public System.Guid GroupGuid { get; set; }
        public string Name { get; set; }
        public Nullable<short> Kind { get; set; }
        /// <summary>
        /// A nullable long, so a group can have no list position.
        /// </summary>
        public Nullable<long> ListPosition { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public Nullable<short> CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.Guid> ModifiedByGUID { get; set; }
        public Nullable<short> ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        /// <summary>
        /// Nullable, so a group can have no parent.
        /// </summary>
        public Nullable<System.Guid> ParentGUID { get; set; }
    
        public virtual GroupKind GroupKind { get; set; }
    }
}
