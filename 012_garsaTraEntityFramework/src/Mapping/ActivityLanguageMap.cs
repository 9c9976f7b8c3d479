/*
 * Maps ActivityLanguage to tb_ActivityLanguage as per-language text for an activity. The composite
 * key of ActivityGUID and LanguageID allows one row per activity-and-language pair. Description is
 * required, up to 100 characters, and Notes is mapped by name only.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;

using garsaTra.EntityFramework.Entities;
using System.Data.Entity;

namespace garsaTra.EntityFramework.Mapping
{
  public class ActivityLanguageMap : EntityTypeConfiguration<ActivityLanguage>
  {
    public ActivityLanguageMap()
    {
      // Primary Key
      this.HasKey(t => new { t.ActivityGUID, t.LanguageID });

      // Properties
      this.Property(t => t.Description)
          .IsRequired()
          .HasMaxLength(100);

      // Table & Column Mappings
      this.ToTable("tb_ActivityLanguage");
      this.Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
      // LanguageID is both part of the key and, through the relationship below, the required
      // foreign key to Language, whose ActivityLanguage collection lists these rows.
      this.Property(t => t.LanguageID).HasColumnName("LanguageID");
      this.Property(t => t.Description).HasColumnName("Description");
      this.Property(t => t.Notes).HasColumnName("Notes");

      // Relationships
      this.HasRequired(t => t.Language)
          .WithMany(t => t.ActivityLanguage)
          .HasForeignKey(d => d.LanguageID);
    }
  }
}
