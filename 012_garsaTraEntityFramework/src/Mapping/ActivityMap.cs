/*
 * Maps activities to tb_Activity with a single GUID key, and each activity must reference an
 * activity type. Text columns get length limits first. The column mappings then name each column
 * after its property, so renaming a property in code leaves the stored column name unchanged.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
	public class ActivityMap : EntityTypeConfiguration<Activity>
	{
		public ActivityMap()
		{
			// Primary Key
			HasKey(t => t.ActivityGUID);

			// Properties
			Property(t => t.ActivityNumber).IsRequired().HasMaxLength(50);
			Property(t => t.Description).IsRequired().HasMaxLength(100);
			// Notes must not be null but has no length cap, unlike Description's 100.
			Property(t => t.Notes).IsRequired();
			// Device names may be null and are capped at 255 characters, wider than the other text
			// columns.
			Property(t => t.CreatedDeviceName).HasMaxLength(255);
			Property(t => t.ModifiedDeviceName).HasMaxLength(255);

			// Table & Column Mappings
			ToTable("tb_Activity");
			Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
			Property(t => t.ActivityNumber).HasColumnName("ActivityNumber");
			Property(t => t.Description).HasColumnName("Description");
			Property(t => t.ActivityTypeID).HasColumnName("ActivityTypeID");
			Property(t => t.Notes).HasColumnName("Notes");
			Property(t => t.Status).HasColumnName("Status");
			Property(t => t.CreatedDate).HasColumnName("CreatedDate");
			Property(t => t.Color).HasColumnName("Color");
			Property(t => t.Cost).HasColumnName("Cost");
			Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
			Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
			Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
			Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
			Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
			Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
			Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
			Property(t => t.AlwaysIncludeInGroups).HasColumnName("AlwaysIncludeInGroups");
			

			// Relationships
			HasRequired(t => t.ActivityType)
				.WithMany(t => t.Activity)
				.HasForeignKey(d => d.ActivityTypeID);
		}
	}
}
