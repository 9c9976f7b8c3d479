/*
 * Maps TimeRecordType onto tb_TimeRecordType; every TimeRecord must reference one of its rows
 * through TimeRecordTypeId.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class TimeRecordTypeMap : EntityTypeConfiguration<TimeRecordType>
    {
        public TimeRecordTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.TimeRecordTypeID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_TimeRecordType");
            // Description is required and at most 50 characters; both column names match their
            // property names exactly.
            this.Property(t => t.TimeRecordTypeID).HasColumnName("TimeRecordTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
