/*
 * Maps ViewActivityAlias onto the view vw_ActivityAlias with both columns as the key. Each
 * (ActivityGUID, AliasGUID) pair is therefore one entity, and one activity may appear with many
 * aliases.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ViewActivityAliasMap : EntityTypeConfiguration<ViewActivityAlias>
    {
        public ViewActivityAliasMap()
        {
            // Primary Key
            this.HasKey(t => new { t.ActivityGUID, t.AliasGUID });

            // Properties
            // Table & Column Mappings
            this.ToTable("vw_ActivityAlias");
            this.Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            this.Property(t => t.AliasGUID).HasColumnName("AliasGUID");
        }
    }
}
