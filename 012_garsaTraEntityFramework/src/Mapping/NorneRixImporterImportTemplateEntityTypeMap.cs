/*
 * Maps a lookup table of entity types for import templates, made up of a single key column and a
 * required name of at most 100 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class NorneRixImporterImportTemplateEntityTypeMap : EntityTypeConfiguration<NorneRixImporterImportTemplateEntityType>
    {
        public NorneRixImporterImportTemplateEntityTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.NorneRixImporterImportTemplateEntityTypeId);

            // Properties
            this.Property(t => t.NorneRixImporterImportTemplateEntityTypeId)
                .IsRequired();

            // EF validation on SaveChanges rejects a null Name, or one longer than 100 characters,
            // before any SQL is sent.
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("NorneRixImporterImportTemplateEntityType");
            this.Property(t => t.NorneRixImporterImportTemplateEntityTypeId).HasColumnName("NorneRixImporterImportTemplateEntityTypeId");
            this.Property(t => t.Name).HasColumnName("Name");
        }
    }
}
