/*
 * Maps the DataType entity onto the DataTypes table. It sets a GUID key, a required Name, creation
 * and modification audit columns, a ProcessorGUID column and an optional link to a SystemType. The
 * SystemType side lists its data types through a DataTypes collection.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;
namespace garsaTra.EntityFramework.Mapping
{
	public class DataTypeMap : EntityTypeConfiguration<DataType>
	{
		public DataTypeMap()
		{
			this.HasKey(t => t.DataTypeGUID);
			// IsRequired makes Name non-nullable, so saving a DataType fails validation when Name
			// is null or has 51 or more characters.
			this.Property(t => t.Name).IsRequired().HasMaxLength(50);
			this.Property(t => t.CreatedDeviceName).HasMaxLength(255);
			this.Property(t => t.ModifiedDeviceName).HasMaxLength(255);
			// Table & Column Mappings
			this.ToTable("DataTypes");

			this.Property(t => t.DataTypeGUID).HasColumnName("DataTypeGUID");
			this.Property(t => t.Name).HasColumnName("Name");
			this.Property(t => t.Status).HasColumnName("Status");
			// SystemTypeID is the foreign key of the optional SystemType link below, so it may be
			// null.
			this.Property(t => t.SystemTypeID).HasColumnName("SystemTypeID");
			this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
			this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
			this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
			this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
			this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
			this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
			this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
			this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
			// ProcessorGUID is mapped only as a column; this map configures no relationship for
			// it.
			this.Property(t => t.ProcessorGUID).HasColumnName("ProcessorGUID");

			// Relationships
			this.HasOptional(t => t.SystemType)
				.WithMany(t => t.DataTypes)
				.HasForeignKey(d => d.SystemTypeID);

		}
	}
}
