/*
 * Configures Entity Framework to read ViewCurrentKeytabs entities from the vw_CurrentKeytabs view.
 * The view has no declared key, so ActivityName and IssuedDate together act as the key, and EF
 * treats rows sharing both values as one entity. The constructor also sets length limits on the
 * string columns and binds each property to a column, and these settings apply once the map is
 * added to a model builder's configurations.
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
	public class ViewCurrentKeytabsMap : EntityTypeConfiguration<ViewCurrentKeytabs>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewCurrentKeytabsMap"/> class.
        /// </summary>
        public ViewCurrentKeytabsMap()
        {
            // Primary Key
            this.HasKey (t => new {t.ActivityName, t.IssuedDate});
            
            // Properties
            this.Property(t => t.SerialNumber)
                .HasMaxLength(50);
            
            // 36 characters fits a GUID written as 32 hex digits plus four hyphens.
            this.Property(t => t.EmployeeGUID)
                .HasMaxLength(36);
            
            this.Property(t => t.HolderName)
                .HasMaxLength(200);
            
            // ActivityName is part of the key, so it is also marked required.
            this.Property(t => t.ActivityName)
                .IsRequired()
                .HasMaxLength(100);
            
            // Table & Column Mappings
            this.ToTable("vw_CurrentKeytabs");
            // These column names equal the property names, so a renamed property stays bound to
            // the same view column.
            this.Property(t => t.SerialNumber).HasColumnName("SerialNumber");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.HolderName).HasColumnName("HolderName");
            this.Property(t => t.ActivityName).HasColumnName("ActivityName");
            this.Property(t => t.IssuedDate).HasColumnName("IssuedDate");
            
        }
    }
}
