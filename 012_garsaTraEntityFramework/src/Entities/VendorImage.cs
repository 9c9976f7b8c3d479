/*
 * Links a vendor to an image by GUIDs, with navigations to both the Image and the Vendor.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class VendorImage
    {
        
        public System.Guid VendorGUID { get; set; }
        public System.Guid ImageGUID { get; set; }
        public virtual Image Images { get; set; }
        public virtual Vendor Vendors { get; set; }
    }
}
