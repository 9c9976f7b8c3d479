/*
 * Configures Entity Framework to read ViewDeviceHolderActivity rows from the
 * vw_DeviceHolderActivity view. The composite key takes fourteen of the eighteen mapped
 * properties, leaving out DeviceSerialNumber, DeviceTypeID, FamilyType and ReturnedDate, so EF
 * identifies a row by nearly its whole content. Each key string column is marked required with a
 * maximum length, the two non-key string columns get only a length, and each property is then
 * bound to a column of the same name.
 */
namespace garsaTra.EntityFramework.Mapping
{
    #region Using Directives
    using System.Data.Entity.ModelConfiguration;
    using garsaTra.EntityFramework.Entities;
    #endregion
    /// <summary>
    /// Maps the model member to the underlying column.
    /// </summary>
	public class ViewDeviceHolderActivityMap : EntityTypeConfiguration<ViewDeviceHolderActivity>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewDeviceHolderActivityMap"/> class.
        /// </summary>
        public ViewDeviceHolderActivityMap()
        {
            // Primary Key
            this.HasKey (t => new {t.DeviceHolderActivityGUID, t.DeviceGUID, t.DeviceType, t.HolderGUID, t.HolderType, t.HolderName, t.ActivityGUID, t.ActivityDescription, t.ActivityType, t.ActivityTypeID, t.IssuedDate, t.ReturnCode, t.Status, t.CreatedDate});
            
            // Properties
            this.Property(t => t.DeviceType)
                .IsRequired()
                .HasMaxLength(1);
            
            // DeviceSerialNumber and FamilyType are outside the key and not marked required, so
            // they may be null, and each holds up to 50 characters.
            this.Property(t => t.DeviceSerialNumber)
                .HasMaxLength(50);
            
            this.Property(t => t.FamilyType)
                .HasMaxLength(50);
            
            // HolderType matches DeviceType: a required, single-character key column.
            this.Property(t => t.HolderType)
                .IsRequired()
                .HasMaxLength(1);
            
            this.Property(t => t.HolderName)
                .IsRequired()
                .HasMaxLength(150);
            
            this.Property(t => t.ActivityDescription)
                .IsRequired()
                .HasMaxLength(100);
            
            this.Property(t => t.ActivityType)
                .IsRequired()
                .HasMaxLength(50);
            
            // ReturnCode is a key column, and EF cannot build an entity key from a null part, so
            // it is required like the other key strings.
            this.Property(t => t.ReturnCode)
                .IsRequired()
                .HasMaxLength(50);
            
            // Table & Column Mappings
            this.ToTable("vw_DeviceHolderActivity");
            this.Property(t => t.DeviceHolderActivityGUID).HasColumnName("DeviceHolderActivityGUID");
            this.Property(t => t.DeviceGUID).HasColumnName("DeviceGUID");
            this.Property(t => t.DeviceType).HasColumnName("DeviceType");
            this.Property(t => t.DeviceSerialNumber).HasColumnName("DeviceSerialNumber");
            // DeviceTypeID is mapped but kept out of the key, unlike ActivityTypeID.
            this.Property(t => t.DeviceTypeID).HasColumnName("DeviceTypeID");
            this.Property(t => t.FamilyType).HasColumnName("FamilyType");
            this.Property(t => t.HolderGUID).HasColumnName("HolderGUID");
            this.Property(t => t.HolderType).HasColumnName("HolderType");
            this.Property(t => t.HolderName).HasColumnName("HolderName");
            this.Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            this.Property(t => t.ActivityDescription).HasColumnName("ActivityDescription");
            this.Property(t => t.ActivityType).HasColumnName("ActivityType");
            this.Property(t => t.ActivityTypeID).HasColumnName("ActivityTypeID");
            this.Property(t => t.IssuedDate).HasColumnName("IssuedDate");
            // ReturnedDate is the only date column outside the key, so rows that differ only in
            // this value collapse into one entity.
            this.Property(t => t.ReturnedDate).HasColumnName("ReturnedDate");
            this.Property(t => t.ReturnCode).HasColumnName("ReturnCode");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            
        }
    }
}
