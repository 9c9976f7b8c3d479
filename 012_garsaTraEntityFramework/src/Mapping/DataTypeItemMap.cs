/*
 * Maps the DataTypeItem entity onto the DataTypeItems table for an Entity Framework Code First
 * model. It sets the key, the column names, the lengths of the device-name columns and two
 * optional links. An item may point at a StoryBoardVersion and at a TimeRecord, and each of those
 * reaches its items through a DataTypeItems collection.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;
namespace garsaTra.EntityFramework.Mapping
{
	public class DataTypeItemMap : EntityTypeConfiguration<DataTypeItem>
	{
		public DataTypeItemMap()
		{
			this.HasKey(t => t.DataTypeItemGUID);

			// Caps both device-name columns at 255 characters; EF checks this limit when saving,
			// and Code First uses it as the column size.
			this.Property(t => t.CreatedDeviceName).HasMaxLength(255);
			this.Property(t => t.ModifiedDeviceName).HasMaxLength(255);
			// Table & Column Mappings
			this.ToTable("DataTypeItems");

			// These column names equal the property names, so they change nothing today, but they
			// keep the column name fixed if a property is renamed.
			this.Property(t => t.DataTypeItemGUID).HasColumnName("DataTypeItemGUID");
			this.Property(t => t.StoryBoardVersionGUID).HasColumnName("StoryBoardVersionGUID");
			this.Property(t => t.Status).HasColumnName("Status");
			this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
			this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
			this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
			this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
			this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
			this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
			this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
			this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
			this.Property(t => t.TimeRecordGUID).HasColumnName("TimeRecordGUID");

			// Relationships
			this.HasOptional(t => t.StoryBoardVersion)
				.WithMany(t => t.DataTypeItems)
				.HasForeignKey(d => d.StoryBoardVersionGUID);
			// Because the link is optional, TimeRecordGUID may be null and an item can exist with
			// no time record; StoryBoardVersionGUID above works the same way.
			this.HasOptional(t => t.TimeRecord)
				.WithMany(t => t.DataTypeItems)
				.HasForeignKey(d => d.TimeRecordGUID);

		}
	}
}
