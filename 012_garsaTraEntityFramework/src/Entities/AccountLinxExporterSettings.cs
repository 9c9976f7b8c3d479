/*
 * Holds one name and value pair for the exporter identified by ExporterGUID, reachable through the
 * AccountLinxExporter navigation.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class AccountLinxExporterSettings
    {
        public System.Guid ExporterGUID { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public virtual AccountLinxExporter AccountLinxExporter { get; set; }
    }
}
