/*
 * Maps rows that attach equipment to a time record under an other-data type to
 * tb_TimeRecordEquipment. Each key column is also the foreign key of a required parent, so every
 * row must reference an existing TimeRecord, Equipment and TimeRecordOtherDataType.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class TimeRecordEquipmentMap : EntityTypeConfiguration<TimeRecordEquipment>
    {
        /// <summary>
        /// Because the key is the three IDs together, one piece of equipment can be attached to the
        /// same time record only once for each other-data type.
        /// </summary>
        public TimeRecordEquipmentMap()
        {
            // Primary Key
            this.HasKey(t => new { t.TimeRecordGUID, t.TimeRecordOtherDataTypeID, t.EquipmentGUID });

            // Table & Column Mappings
            this.ToTable("tb_TimeRecordEquipment");
            this.Property(t => t.TimeRecordGUID).HasColumnName("TimeRecordGUID");
            this.Property(t => t.TimeRecordOtherDataTypeID).HasColumnName("TimeRecordOtherDataTypeID");
            this.Property(t => t.EquipmentGUID).HasColumnName("EquipmentGUID");

            // Relationships
            this.HasRequired(t => t.Equipment)
                .WithMany(t => t.TimeRecordEquipment)
                .HasForeignKey(d => d.EquipmentGUID);
            this.HasRequired(t => t.TimeRecord)
                .WithMany(t => t.TimeRecordEquipment)
                .HasForeignKey(d => d.TimeRecordGUID);
            this.HasRequired(t => t.TimeRecordOtherDataType)
                .WithMany(t => t.TimeRecordEquipment)
                .HasForeignKey(d => d.TimeRecordOtherDataTypeID);

        }
    }
}
