/*
 * Maps the VKD group entity to tb_VKDGroup, keyed by its GUID, with a display name that is
 * required and limited to 100 characters.
 */
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class VKDGroupMap : EntityTypeConfiguration<VKDGroup>
    {
        public VKDGroupMap()
        {
            // Primary Key
            this.HasKey(t => t.VKDGroupGUID);

            // Properties
            this.Property(t => t.DisplayName)
                .IsRequired()
                .HasMaxLength(100);
            // Table & Column Mappings
            this.ToTable("tb_VKDGroup");
            this.Property(t => t.VKDGroupGUID).HasColumnName("VKDGroupGUID");
            // The column mapping adds no new limits; the required and 100-character rules set
            // above still apply to this column.
            this.Property(t => t.DisplayName).HasColumnName("DisplayName");
        }
    }
}
