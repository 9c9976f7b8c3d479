namespace garsaTra.EntityFramework.Mapping
{
    #region Using Directives
    using System.Data.Entity.ModelConfiguration;
    using garsaTra.EntityFramework.Entities;
    #endregion
    /// <summary>
    /// Maps the model member to the underlying column.
    /// </summary>
	public class ViewDeviceHolderActivityAndTempClocksMap : EntityTypeConfiguration<ViewDeviceHolderActivityAndTempClocks>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewDeviceHolderActivityAndTempClocksMap"/> class.
        /// </summary>
        public ViewDeviceHolderActivityAndTempClocksMap()
        {
            // Primary Key
            this.HasKey (t => new {t.SerialNumber, t.HolderName, t.IssuedDate});
            
            // Properties
            this.Property(t => t.SerialNumber)
                .IsRequired()
                .HasMaxLength(150);
            
            // SerialNumber and HolderName both allow 150 characters here, three times the 50 used
            // for SerialNumber in vw_CurrentKeytabs.
            this.Property(t => t.HolderName)
                .IsRequired()
                .HasMaxLength(150);

            // Table & Column Mappings
            this.ToTable("vw_DeviceHolderActivityAndTempClocks");
            // Only these three columns are mapped, and together they form the key, so one holder
            // with one serial number issued on one date is one entity.
            this.Property(t => t.SerialNumber).HasColumnName("SerialNumber");
            this.Property(t => t.HolderName).HasColumnName("HolderName");
            this.Property(t => t.IssuedDate).HasColumnName("IssuedDate");
        }
    }
}
