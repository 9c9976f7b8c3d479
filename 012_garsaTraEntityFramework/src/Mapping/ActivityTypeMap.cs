/*
 * Maps the lookup table tb_ActivityType, keyed by ActivityTypeID, with a required description of
 * up to 50 characters. Activities link to these rows through ActivityMap.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
	public class ActivityTypeMap : EntityTypeConfiguration<ActivityType>
	{
		public ActivityTypeMap()
		{
			// Primary Key
			HasKey(t => t.ActivityTypeID);

			// Properties
			Property(t => t.Description).IsRequired().HasMaxLength(50);

			// Table & Column Mappings
			ToTable("tb_ActivityType");
			Property(t => t.ActivityTypeID).HasColumnName("ActivityTypeID");
			Property(t => t.Description).HasColumnName("Description");
		}
	}
}
