/*
 * Maps Keytab to tb_Keytab, with a GUID key, a one-character DeviceType, a required SerialNumber
 * and a required link to KeytabType through TypeID.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class KeytabMap : EntityTypeConfiguration<Keytab>
    {
        public KeytabMap()
        {
            // Primary Key
            this.HasKey(t => t.KeytabGUID);

            // Properties
            this.Property(t => t.DeviceType)
                .IsRequired()
                .HasMaxLength(1);

            // DeviceType above holds at most one character, so a value such as "AB" fails EF
            // validation on save. SerialNumber allows up to 50.
            this.Property(t => t.SerialNumber)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_Keytab");
            this.Property(t => t.KeytabGUID).HasColumnName("KeytabGUID");
            this.Property(t => t.DeviceType).HasColumnName("DeviceType");
            // TypeID is the foreign key to KeytabType. Its column is named TypeID, not
            // KeytabTypeID, to match the property.
            this.Property(t => t.TypeID).HasColumnName("TypeID");
            this.Property(t => t.SerialNumber).HasColumnName("SerialNumber");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");

            // Relationships
            this.HasRequired(t => t.KeytabType)
                .WithMany(t => t.Keytab)
                .HasForeignKey(d => d.TypeID);
        }
    }
}
