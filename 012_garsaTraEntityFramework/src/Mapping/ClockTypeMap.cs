/*
 * Maps ClockType onto tb_ClockType with ClockTypeID as key and a required Description of up to 50
 * characters; Clock refers to it through TypeID.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class ClockTypeMap : EntityTypeConfiguration<ClockType>
    {
        public ClockTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.ClockTypeID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_ClockType");
            this.Property(t => t.ClockTypeID).HasColumnName("ClockTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
            // AddClock and TrackVoltage get no size or required settings; their column types
            // follow from the property types.
            this.Property(t => t.AddClock).HasColumnName("AddClock");
            this.Property(t => t.TrackVoltage).HasColumnName("TrackVoltage");
        }
    }
}
