/*
 * Maps CollectorType onto tb_CollectorType, with CollectorTypeID as key and Description required
 * and limited to 50 characters.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class CollectorTypeMap : EntityTypeConfiguration<CollectorType>
    {
        public CollectorTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.CollectorTypeID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_CollectorType");
            this.Property(t => t.CollectorTypeID).HasColumnName("CollectorTypeID");
            // Column names equal the property names here, so these calls only make the mapping
            // explicit.
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
