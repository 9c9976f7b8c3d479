/*
 * Carries an icon as raw bytes for one exporter, linked both by ExporterGuid and by the
 * AccountLinxExporter navigation property.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class AccountLinxExporterSupportData
    {
        public System.Guid ExporterSupportGuid { get; set; }
        public System.Guid ExporterGuid { get; set; }
        public byte[] Icon { get; set; }
        public virtual AccountLinxExporter AccountLinxExporter { get; set; }
    }
}
