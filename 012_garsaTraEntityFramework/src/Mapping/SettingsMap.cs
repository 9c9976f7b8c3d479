/*
 * Maps tb_Settings as a name-value store keyed by Name, so each setting name appears once and is
 * limited to 50 characters.
 */
using System.ComponentModel.DataAnnotations;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class SettingsMap : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<Settings>
    {
        public SettingsMap()
        {
            // Primary Key
            this.HasKey(t => t.Name);

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Value is required, so a setting cannot be stored as null, and it holds at most 500
            // characters.
            this.Property(t => t.Value)
                .IsRequired()
                .HasMaxLength(500);

            // Table & Column Mappings
            this.ToTable("tb_Settings");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Value).HasColumnName("Value");
        }
    }
}
