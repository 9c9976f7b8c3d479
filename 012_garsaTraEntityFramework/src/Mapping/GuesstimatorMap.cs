/*
 * Maps Guesstimator to tb_Guesstimator, using the Type string itself as the key, so each Type
 * value has at most one row holding its Multiplier and Burden.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class GuesstimatorMap : EntityTypeConfiguration<Guesstimator>
    {
        public GuesstimatorMap()
        {
            // Primary Key
            this.HasKey(t => t.Type);

            // Properties
            this.Property(t => t.Type)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_Guesstimator");
            // Type is required and limited to 50 characters, which also bounds the key.
            this.Property(t => t.Type).HasColumnName("Type");
            this.Property(t => t.Multiplier).HasColumnName("Multiplier");
            this.Property(t => t.Burden).HasColumnName("Burden");
        }
    }
}
