/*
 * Joins a material to a vendor by their GUIDs, records when, by whom and on which device the link
 * was created, and implements IgarsaTraEntity; it has no modified fields.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class MaterialVendor : IgarsaTraEntity
    {
        public System.Guid MaterialGUID { get; set; }
        public System.Guid VendorGUID { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public Nullable<short> CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
    
        public virtual Material Material { get; set; }
        public virtual Vendor Vendor { get; set; }
    }
}
