/*
 * Maps the import template table. It holds a single-column key, required identifiers for the
 * exporter, the entity type and the template type, a length-capped name and description, the
 * template body, and audit columns. No relationship is declared in this map, so the three
 * identifiers are plain scalar columns and nothing here ties them to the lookup tables.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class NorneRixImporterImportTemplateMap : EntityTypeConfiguration<NorneRixImporterImportTemplate>
    {
        public NorneRixImporterImportTemplateMap()
        {
            // Primary Key
            this.HasKey(t => t.NorneRixImporterImportTemplateId);

            // Properties
            this.Property(t => t.ExporterGUID)
                .IsRequired();

            this.Property(t => t.NorneRixImporterImportTemplateEntityTypeId)
                .IsRequired();

            this.Property(t => t.NorneRixImporterImportTemplateTypeId)
                .IsRequired();

            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(100);

            // Description is required and may hold up to 750 characters; longer values fail
            // validation on save.
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(750);

            // Template is required but has no length cap, so this map does not limit the size of
            // the body.
            this.Property(t => t.Template)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("NorneRixImporterImportTemplate");
            this.Property(t => t.NorneRixImporterImportTemplateId).HasColumnName("NorneRixImporterImportTemplateId");
            this.Property(t => t.ExporterGUID).HasColumnName("ExporterGUID");
            this.Property(t => t.NorneRixImporterImportTemplateEntityTypeId).HasColumnName("NorneRixImporterImportTemplateEntityTypeId");
            this.Property(t => t.NorneRixImporterImportTemplateTypeId).HasColumnName("NorneRixImporterImportTemplateTypeId");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            // Active and the audit columns get only a column name, so their nullability follows
            // from their CLR types.
            this.Property(t => t.Active).HasColumnName("Active");
            this.Property(t => t.Template).HasColumnName("Template");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.CreatedBy).HasColumnName("CreatedBy");
            this.Property(t => t.ModifiedBy).HasColumnName("ModifiedBy");
        }
    }
}
