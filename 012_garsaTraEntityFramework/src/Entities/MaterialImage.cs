/*
 * Links a material to an image, with navigations to both, and records when, by whom and from which
 * device the link was created and last modified. The Modified fields are nullable, so a link that
 * was never changed leaves them empty.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class MaterialImage
    {
        public System.Guid MaterialGUID { get; set; }
        public System.Guid ImageGUID { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public Nullable<short> CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.Guid> ModifiedByGUID { get; set; }
        public Nullable<short> ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        public virtual Image Images { get; set; }
        public virtual Material Materials { get; set; }
    }
}
