using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    /// <summary>
    /// The key is a string of at most 50 characters, so two applications cannot share a name.
    /// </summary>
    public class ApplicationMap : EntityTypeConfiguration<Application>
    {
        public ApplicationMap()
        {
            // Primary Key
            this.HasKey(t => t.MitaToApplication);

            // Properties
            this.Property(t => t.MitaToApplication)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(250);

            // Table & Column Mappings
            this.ToTable("tb_Application");
            // The property MitaToApplication is stored in the column named Application; renaming
            // either side breaks the mapping.
            this.Property(t => t.MitaToApplication).HasColumnName("Application");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.Mask).HasColumnName("Mask");
            this.Property(t => t.MobileModule).HasColumnName("MobileModule");
            this.Property(t => t.EnterpriseOnly).HasColumnName("EnterpriseOnly");
        }
    }
}
