/*
 * Pairs a short ID, named NorneRixImporterImportTemplateEntityTypeId, with a template type name.
 */
namespace garsaTra.EntityFramework.Entities
{
    public partial class NorneRixImporterImportTemplateType
    {
        
        public short NorneRixImporterImportTemplateEntityTypeId { get; set; }
        public string Name { get; set; }
    }
}
