/*
 * Holds one row naming an entity by its UDF entity type number and ID string for one exporter
 * GUID, with a display text and creation details.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class AccountLinxEntityMergeIgnore
    {
        
        public System.Guid EntityMergeIngoreGUID { get; set; }
        public System.Guid ExporterGUID { get; set; }
        public int UDFEntityTypeID { get; set; }
        public string EntityID { get; set; }
        public string EntityDisplay { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public System.DateTime CreatedDate { get; set; }
    }
}
