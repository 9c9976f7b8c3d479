/*
 * Stores one contact entry with Data and AltData text; the holder is named by a string GUID and a
 * type string rather than by a navigation property.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class ContactInfo
    {
        public System.Guid ContactInfoGUID { get; set; }
        public string HolderGUID { get; set; }
        public string HolderType { get; set; }
        public short ContactInfoTypeID { get; set; }
        public string Data { get; set; }
        public string AltData { get; set; }
        public virtual ContactInfoType ContactInfoType { get; set; }
    }
}
