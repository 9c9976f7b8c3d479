/*
 * Maps TimeRecordOtherDataType, the lookup that each TimeRecordOtherData row references, onto
 * tb_TimeRecordOtherDataType with a single-column key.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class TimeRecordOtherDataTypeMap : EntityTypeConfiguration<TimeRecordOtherDataType>
    {
        public TimeRecordOtherDataTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.TimeRecordOtherDataTypeID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_TimeRecordOtherDataType");
            // Description is required and limited to 50 characters, so a null value or longer text
            // does not fit the column.
            this.Property(t => t.TimeRecordOtherDataTypeID).HasColumnName("TimeRecordOtherDataTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
