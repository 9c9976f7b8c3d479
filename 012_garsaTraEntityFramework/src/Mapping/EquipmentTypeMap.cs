/*
 * Maps the EquipmentType entity to table tb_EquipmentType, with EquipmentTypeGUID as its key and a
 * required Description of at most 50 characters. The rest of the file sets column names.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EquipmentTypeMap : EntityTypeConfiguration<EquipmentType>
    {
        public EquipmentTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.EquipmentTypeGUID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_EquipmentType");
            // Each column name here equals its property name, so renaming a property in the entity
            // does not rename its database column.
            this.Property(t => t.EquipmentTypeGUID).HasColumnName("EquipmentTypeGUID");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.Status).HasColumnName("Status");
        }
    }
}
