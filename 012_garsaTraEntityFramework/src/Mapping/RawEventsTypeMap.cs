/*
 * Maps RawEventsType to tb_RawEventsType, keyed on RawEventsTypeID, with a required Description of
 * up to 50 characters. RawEventsMap uses this key for the required link from each raw event.
 */
using System.Data.Common;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class RawEventsTypeMap : EntityTypeConfiguration<RawEventsType>
    {
        public RawEventsTypeMap()
        {
            // Primary Key
            HasKey(t => t.RawEventsTypeID);

            // Properties
            Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            ToTable("tb_RawEventsType");
            Property(t => t.RawEventsTypeID).HasColumnName("RawEventsTypeID");
            Property(t => t.Description).HasColumnName("Description");
            Property(t => t.UsesSerialNumbers).HasColumnName("UsesSerialNumbers");
            // UsesSerialNumbers and DateTypeID get only column names, with no length, required or
            // relationship rules configured here.
            Property(t => t.DateTypeID).HasColumnName("DateTypeID");
        }
    }
}
