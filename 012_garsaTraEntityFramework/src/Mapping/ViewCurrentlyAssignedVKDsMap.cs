/*
 * Maps ViewCurrentlyAssignedVKDs onto the vw_CurrentlyAssignedVKDs view for Entity Framework. The
 * key spans seven columns, which is every mapped property except DeviceSerialNumber, so EF merges
 * two rows into one entity only when they match in all seven. The required flags and maximum
 * lengths below bound the string columns in the model.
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
	public class ViewCurrentlyAssignedVKDsMap : EntityTypeConfiguration<ViewCurrentlyAssignedVKDs>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewCurrentlyAssignedVKDsMap"/> class.
        /// </summary>
        public ViewCurrentlyAssignedVKDsMap()
        {
            // Primary Key
            this.HasKey (t => new {t.HolderGUID, t.HolderType, t.HolderName, t.ActivityGUID, t.ActivityDescription, t.DeviceGUID, t.DeviceType});
            
            // Properties
            this.Property(t => t.HolderType)
                .IsRequired()
                .HasMaxLength(1);
            
            this.Property(t => t.HolderName)
                .IsRequired()
                .HasMaxLength(150);
            
            this.Property(t => t.ActivityDescription)
                .IsRequired()
                .HasMaxLength(100);
            
            // HolderType and DeviceType each hold a single character, hence the maximum length of
            // 1.
            this.Property(t => t.DeviceType)
                .IsRequired()
                .HasMaxLength(1);
            
            // DeviceSerialNumber is the one property outside the key and is not marked required,
            // so it may be null.
            this.Property(t => t.DeviceSerialNumber)
                .HasMaxLength(50);
            
            // Table & Column Mappings
            this.ToTable("vw_CurrentlyAssignedVKDs");
            // The explicit names repeat the property names, which keeps each column binding fixed
            // if a property is renamed.
            this.Property(t => t.HolderGUID).HasColumnName("HolderGUID");
            this.Property(t => t.HolderType).HasColumnName("HolderType");
            this.Property(t => t.HolderName).HasColumnName("HolderName");
            this.Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            this.Property(t => t.ActivityDescription).HasColumnName("ActivityDescription");
            this.Property(t => t.DeviceGUID).HasColumnName("DeviceGUID");
            this.Property(t => t.DeviceType).HasColumnName("DeviceType");
            this.Property(t => t.DeviceSerialNumber).HasColumnName("DeviceSerialNumber");
            
        }
    }
}
