/*
 * Maps time record date type lookup rows to tb_TimeRecordDateType, keyed on DateTypeID.
 * Description must be present and is capped at 50 characters, and no relationships are configured.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class TimeRecordDateTypeMap : EntityTypeConfiguration<TimeRecordDateType>
    {
        public TimeRecordDateTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.DateTypeID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_TimeRecordDateType");
            this.Property(t => t.DateTypeID).HasColumnName("DateTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
