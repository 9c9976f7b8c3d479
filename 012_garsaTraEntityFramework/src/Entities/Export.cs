/*
 * Records one export: name, description, type, when it ran, the exporter GUID and user, and a
 * start and stop date. ExportRecord lists the time records in it and starts empty.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class Export
    {
        public Export()
        {
            this.ExportRecord = new List<ExportRecord>();
        }
    
        public System.Guid ExportGUID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int ExportTypeID { get; set; }
        public System.DateTime DateExported { get; set; }
        public System.Guid ExporterGUID { get; set; }
        public System.DateTime StartDate { get; set; }
        public System.DateTime StopDate { get; set; }
        public string User { get; set; }
    
        public virtual ExportType ExportType { get; set; }
        public virtual ICollection<ExportRecord> ExportRecord { get; set; }
    }
}
