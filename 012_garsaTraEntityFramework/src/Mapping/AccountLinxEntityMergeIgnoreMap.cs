/*
 * Fluent configuration telling Entity Framework how the AccountLinxEntityMergeIgnore entity maps
 * to the AccountLinxEntityMergeIgnore table. It sets the GUID key, the column names, and which
 * strings are required and how long they may be. Entity Framework reads it when the model is
 * built, so these rules must match the real table.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;

using garsaTra.EntityFramework.Entities;
using System.Data.Entity;

namespace garsaTra.EntityFramework.Mapping
{
  public class AccountLinxEntityMergeIgnoreMap : EntityTypeConfiguration<AccountLinxEntityMergeIgnore>
  {
    public AccountLinxEntityMergeIgnoreMap()
    {
      // Primary Key
      this.HasKey(t => t.EntityMergeIngoreGUID);

      // Properties
      this.Property(t => t.UDFEntityTypeID)
          .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

      // EntityID may not be null and holds at most 50 characters. EntityDisplay is optional but
      // capped at 500. UDFEntityTypeID is stored as supplied rather than generated by the
      // database.
      this.Property(t => t.EntityID)
          .IsRequired()
          .HasMaxLength(50);

      this.Property(t => t.EntityDisplay)
          .HasMaxLength(500);

      // Table & Column Mappings
      this.ToTable("AccountLinxEntityMergeIgnore");
      // Properties given no facet above, such as ExporterGUID and CreatedDate, get only a column
      // name and keep the nullability Entity Framework infers from their types.
      this.Property(t => t.EntityMergeIngoreGUID).HasColumnName("EntityMergeIngoreGUID");
      this.Property(t => t.ExporterGUID).HasColumnName("ExporterGUID");
      this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");
      this.Property(t => t.EntityID).HasColumnName("EntityID");
      this.Property(t => t.EntityDisplay).HasColumnName("EntityDisplay");
      this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
      this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
    }
  }
}
