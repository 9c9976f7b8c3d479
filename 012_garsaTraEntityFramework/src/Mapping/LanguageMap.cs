/*
 * Maps Language to tb_Language, keyed by a LanguageID the application assigns, with a required
 * Description of up to 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class LanguageMap : EntityTypeConfiguration<Language>
    {
        /// <summary>
        /// The PocketClock maps also carry a LanguageID column but declare no relationship to this
        /// entity.
        /// </summary>
        public LanguageMap()
        {
            // Primary Key
            this.HasKey(t => t.LanguageID);

            // Properties
            this.Property(t => t.LanguageID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_Language");
            this.Property(t => t.LanguageID).HasColumnName("LanguageID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
