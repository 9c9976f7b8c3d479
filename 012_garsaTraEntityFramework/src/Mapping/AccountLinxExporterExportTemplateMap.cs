/*
 * Maps AccountLinxExporterExportTemplate to tb_AccountLinxExporterExportTemplate, keyed by
 * ExportTemplateGUID. Name (up to 100 characters), Description (up to 750) and Template are
 * required. ExporterGUID, Active and CreateDate only receive column names.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;

using garsaTra.EntityFramework.Entities;
using System.Data.Entity;

namespace garsaTra.EntityFramework.Mapping
{
  public class AccountLinxExporterExportTemplateMap : EntityTypeConfiguration<AccountLinxExporterExportTemplate>
  {
    public AccountLinxExporterExportTemplateMap()
    {
      // Primary Key
      this.HasKey(t => t.ExportTemplateGUID);

      // Properties
      this.Property(t => t.Name)
          .IsRequired()
          .HasMaxLength(100);

      this.Property(t => t.Description)
          .IsRequired()
          .HasMaxLength(750);

      // Template is required but has no HasMaxLength, so this configuration puts no cap on the
      // template text's length.
      this.Property(t => t.Template)
          .IsRequired();

      // Table & Column Mappings
      this.ToTable("tb_AccountLinxExporterExportTemplate");
      this.Property(t => t.ExportTemplateGUID).HasColumnName("ExportTemplateGUID");
      this.Property(t => t.ExporterGUID).HasColumnName("ExporterGUID");
      this.Property(t => t.Name).HasColumnName("Name");
      this.Property(t => t.Description).HasColumnName("Description");
      this.Property(t => t.Active).HasColumnName("Active");
      this.Property(t => t.Template).HasColumnName("Template");
      this.Property(t => t.CreateDate).HasColumnName("CreateDate");
    }
  }
}
