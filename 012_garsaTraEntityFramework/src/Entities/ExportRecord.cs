/*
 * Ties one time record GUID to an export, with a navigation to the Export row.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class ExportRecord
    {
        public System.Guid ExportGUID { get; set; }
        public System.Guid TimeRecordGUID { get; set; }
    
        public virtual Export Export { get; set; }
    }
}
