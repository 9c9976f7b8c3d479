/*
 * Maps the link table tb_ActivityAlias, keyed on the pair of activity and alias GUIDs, so each
 * pair can appear only once. Each row must reference an existing activity.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
	public class ActivityAliasMap : EntityTypeConfiguration<ActivityAlias>
	{
		public ActivityAliasMap()
		{
			// Primary Key
			HasKey(t => new { t.ActivityGUID, t.AliasGUID });

			// Table & Column Mappings
			ToTable("tb_ActivityAlias");
			Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
			Property(t => t.AliasGUID).HasColumnName("AliasGUID");

			// Relationships
			HasRequired(t => t.Activity)
				.WithMany(t => t.ActivityAlias)
				.HasForeignKey(d => d.ActivityGUID);

		}
	}
}
