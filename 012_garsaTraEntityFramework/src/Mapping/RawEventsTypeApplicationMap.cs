/*
 * Maps RawEventsTypeApplication to tb_RawEventsTypeApplication with a composite key of
 * RawEventsTypeID and Application. One type can be listed with several applications, but each pair
 * only once.
 */
using System.Data.Common;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class RawEventsTypeApplicationMap : EntityTypeConfiguration<RawEventsTypeApplication>
    {
        public RawEventsTypeApplicationMap()
        {
            // Primary Key
            HasKey(t => new { t.RawEventsTypeID, t.Application });

            // Properties
            Property(t => t.Application)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            ToTable("tb_RawEventsTypeApplication");
            // No relationship to RawEventsType is declared here, so RawEventsTypeID is mapped as a
            // plain column.
            Property(t => t.RawEventsTypeID).HasColumnName("RawEventsTypeID");
            Property(t => t.Application).HasColumnName("Application");
        }
    }
}
