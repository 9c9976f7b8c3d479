/*
 * Stores an importer template for one exporter GUID, classified by two short type IDs, with a
 * name, description, Active flag and template text. Creation and modification are tracked by date
 * and by user name strings.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class NorneRixImporterImportTemplate
    {
        
        public int NorneRixImporterImportTemplateId { get; set; }
        public System.Guid ExporterGUID { get; set; }
        public short NorneRixImporterImportTemplateEntityTypeId { get; set; }
        public short NorneRixImporterImportTemplateTypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
        public string Template { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public System.DateTime ModifiedDate { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
    }
}
