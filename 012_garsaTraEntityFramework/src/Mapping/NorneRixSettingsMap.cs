/*
 * Maps a name/value settings table with a single key, a required name of up to 50 characters, a
 * required value of any length, and audit fields recording who created or last changed each
 * setting and when.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class NorneRixSettingsMap : EntityTypeConfiguration<NorneRixSettings>
    {
        public NorneRixSettingsMap()
        {
            // Primary Key
            this.HasKey(t => t.NorneRixSettingID);

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Value is required but, unlike Name, has no maximum length.
            this.Property(t => t.Value)
                .IsRequired();

            // CreatedBy and ModifiedBy are capped at 50 characters but are not required, so either
            // may be null.
            this.Property(t => t.CreatedBy)
                .HasMaxLength(50);

            this.Property(t => t.ModifiedBy)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("NorneRixSettings");
            this.Property(t => t.NorneRixSettingID).HasColumnName("NorneRixSettingID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Value).HasColumnName("Value");
            this.Property(t => t.CreatedBy).HasColumnName("CreatedBy");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedBy).HasColumnName("ModifiedBy");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
        }
    }
}
