/*
 * Maps RawEventsErrors to tb_RawEventsErrors, keyed on Error, with a required Description of at
 * most 50 characters.
 */
using System.Data.Common;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class RawEventsErrorsMap : EntityTypeConfiguration<RawEventsErrors>
    {
        public RawEventsErrorsMap()
        {
            // Primary Key
            HasKey(t => t.Error);

            // Properties
            Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            ToTable("tb_RawEventsErrors");
            // Because Error is the key, each Error value can occupy only one row.
            Property(t => t.Error).HasColumnName("Error");
            Property(t => t.Description).HasColumnName("Description");
        }
    }
}
