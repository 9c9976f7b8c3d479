/*
 * Maps NextID to tb_NextID as a name-to-value table. Name, at most 50 characters, is the key, and
 * Value is stored beside it.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class NextIDMap : EntityTypeConfiguration<NextID>
    {
        public NextIDMap()
        {
            // Primary Key
            this.HasKey(t => t.Name);

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_NextID");
            // Name is required and is the whole key, so each name maps to exactly one Value.
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Value).HasColumnName("Value");
        }
    }
}
