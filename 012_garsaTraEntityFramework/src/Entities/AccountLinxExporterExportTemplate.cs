/*
 * Stores a named text template that belongs to one exporter GUID, with a description, an Active
 * flag and a creation time.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class AccountLinxExporterExportTemplate
    {
        public System.Guid ExportTemplateGUID { get; set; }
        public System.Guid ExporterGUID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
        public string Template { get; set; }
        public System.DateTime CreateDate { get; set; }
    }
}
