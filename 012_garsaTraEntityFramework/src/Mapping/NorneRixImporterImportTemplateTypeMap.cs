using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    /// <summary>
    /// Lookup of template types; its key property is named
    /// NorneRixImporterImportTemplateEntityTypeId, the same name used by the entity type lookup.
    /// </summary>
    public class NorneRixImporterImportTemplateTypeMap : EntityTypeConfiguration<NorneRixImporterImportTemplateType>
    {
        public NorneRixImporterImportTemplateTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.NorneRixImporterImportTemplateEntityTypeId);

            // Properties
            this.Property(t => t.NorneRixImporterImportTemplateEntityTypeId)
                .IsRequired();

            // Same 100-character limit as the entity type names.
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("NorneRixImporterImportTemplateType");
            this.Property(t => t.NorneRixImporterImportTemplateEntityTypeId).HasColumnName("NorneRixImporterImportTemplateEntityTypeId");
            this.Property(t => t.Name).HasColumnName("Name");
        }
    }
}
