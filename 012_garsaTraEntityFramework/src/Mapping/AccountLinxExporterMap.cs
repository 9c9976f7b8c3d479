/*
 * Maps the AccountLinxExporter entity onto tb_AccountLinxExporter, keyed by ExporterGUID. The
 * first block sets facets on string properties. Every one except HelpFile is required, and each
 * has its own maximum length, from 15 characters for Abbreviation to 750 for Description and
 * ImporterDescription. The second block binds each property to a column of the same name.
 * Properties that appear only in the second block, such as Status, Active, Icon, License, Seed and
 * Importer, keep the nullability and size Entity Framework infers from their CLR types.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;

using garsaTra.EntityFramework.Entities;
using System.Data.Entity;

namespace garsaTra.EntityFramework.Mapping
{
  public class AccountLinxExporterMap : EntityTypeConfiguration<AccountLinxExporter>
  {
    public AccountLinxExporterMap()
    {
      // Primary Key
      this.HasKey(t => t.ExporterGUID);

      // Properties
      this.Property(t => t.Name)
          .IsRequired()
          .HasMaxLength(100);

      this.Property(t => t.Path)
          .IsRequired()
          .HasMaxLength(512);

      this.Property(t => t.FileName)
          .IsRequired()
          .HasMaxLength(250);

      this.Property(t => t.Version)
          .IsRequired()
          .HasMaxLength(20);

      this.Property(t => t.Description)
          .IsRequired()
          .HasMaxLength(750);

      // HelpFile is the only optional property in this block, so null is allowed, but a value is
      // still capped at 512 characters.
      this.Property(t => t.HelpFile)
          .HasMaxLength(512);

      this.Property(t => t.ExportMethod)
          .IsRequired()
          .HasMaxLength(512);

      this.Property(t => t.Abbreviation)
        .IsRequired()
        .HasMaxLength(15);

      this.Property(t => t.IconResourceFile)
          .IsRequired()
          .HasMaxLength(250);

      this.Property(t => t.FileExtension)
          .IsRequired()
          .HasMaxLength(50);

      this.Property(t => t.FileExtFilter)
          .IsRequired()
          .HasMaxLength(500);

      // For example, a 60-character XsltFile value exceeds this 50-character limit even though it
      // would fit in Path (512) or FileName (250).
      this.Property(t => t.XsltFile)
          .IsRequired()
          .HasMaxLength(50);

      this.Property(t => t.XsltParameter)
          .IsRequired()
          .HasMaxLength(250);

      this.Property(t => t.ImporterDescription)
          .IsRequired()
          .HasMaxLength(750);

      this.Property(t => t.ImporterMethod)
          .IsRequired()
          .HasMaxLength(512);

      // Table & Column Mappings
      this.ToTable("tb_AccountLinxExporter");
      // Column names repeat the property names exactly. Renaming a property in code needs only the
      // lambda changed, while renaming a column needs the string here changed.
      this.Property(t => t.ExporterGUID).HasColumnName("ExporterGUID");
      this.Property(t => t.Name).HasColumnName("Name");
      this.Property(t => t.Path).HasColumnName("Path");
      this.Property(t => t.FileName).HasColumnName("FileName");
      this.Property(t => t.Version).HasColumnName("Version");
      this.Property(t => t.Status).HasColumnName("Status");
      this.Property(t => t.Active).HasColumnName("Active");
      this.Property(t => t.Description).HasColumnName("Description");
      this.Property(t => t.Icon).HasColumnName("Icon");
      this.Property(t => t.HelpFile).HasColumnName("HelpFile");
      this.Property(t => t.License).HasColumnName("License");
      this.Property(t => t.ExportMethod).HasColumnName("ExportMethod");
      this.Property(t => t.Abbreviation).HasColumnName("Abbreviation");
      this.Property(t => t.IconResourceFile).HasColumnName("IconResourceFile");
      this.Property(t => t.PreExportForm).HasColumnName("PreExportForm");
      this.Property(t => t.FileExtension).HasColumnName("FileExtension");
      this.Property(t => t.FileExtFilter).HasColumnName("FileExtFilter");
      this.Property(t => t.OptionsForm).HasColumnName("OptionsForm");
      this.Property(t => t.Seed).HasColumnName("Seed");
      this.Property(t => t.XsltFile).HasColumnName("XsltFile");
      this.Property(t => t.XsltParameter).HasColumnName("XsltParameter");
      this.Property(t => t.Importer).HasColumnName("Importer");
      this.Property(t => t.ImporterDescription).HasColumnName("ImporterDescription");
      this.Property(t => t.ImporterMethod).HasColumnName("ImporterMethod");
    }
  }
}
