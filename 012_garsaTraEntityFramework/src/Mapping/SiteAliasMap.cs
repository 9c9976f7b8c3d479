/*
 * Maps tb_SiteAlias rows that pair a site with an alias GUID, and the composite key allows each
 * pair only once.
 */
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class SiteAliasMap : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<SiteAlias>
    {
        public SiteAliasMap()
        {
            // Primary Key
            this.HasKey(t => new { t.SiteGUID, t.AliasGUID });

            // Table & Column Mappings
            this.ToTable("tb_SiteAlias");
            this.Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            // Only the Site side has a relationship here, and AliasGUID is mapped as a plain key
            // column with no navigation configured.
            this.Property(t => t.AliasGUID).HasColumnName("AliasGUID");

            // Relationships
            this.HasRequired(t => t.Site)
                .WithMany(t => t.SiteAlias)
                .HasForeignKey(d => d.SiteGUID);

        }
    }
}
