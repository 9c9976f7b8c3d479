/*
 * Pairs a short entity type ID used by importer templates with its name.
 */
namespace garsaTra.EntityFramework.Entities
{
    public partial class NorneRixImporterImportTemplateEntityType
    {
        
        public short NorneRixImporterImportTemplateEntityTypeId { get; set; }
        public string Name { get; set; }
    }
}
