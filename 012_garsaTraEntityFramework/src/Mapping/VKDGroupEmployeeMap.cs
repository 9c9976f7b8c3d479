/*
 * Maps the link entity between VKD groups and employees to tb_VKDGroupEmployee. Its composite key
 * of group GUID and employee GUID allows each pair at most once. It also stores a device serial
 * and model number. Both halves of the key are foreign keys to required relationships, each
 * exposed through the VKDGroupEmployee collections on Employee and VKDGroup.
 */
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class VKDGroupEmployeeMap : EntityTypeConfiguration<VKDGroupEmployee>
    {
        public VKDGroupEmployeeMap()
        {
            // Primary Key
            this.HasKey(t => new { t.VKDGroupGUID, t.EmployeeGUID });
            // Table & Column Mappings
            this.ToTable("tb_VKDGroupEmployee");
            this.Property(t => t.VKDGroupGUID).HasColumnName("VKDGroupGUID");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.DeviceSerialNumber).HasColumnName("DeviceSerialNumber");
            this.Property(t => t.ModelNumber).HasColumnName("ModelNumber");
            // Relationships
            this.HasRequired(t => t.Employee)
                .WithMany(t => t.VKDGroupEmployee)
                .HasForeignKey(d => d.EmployeeGUID);
            // Because each key column is also a required foreign key, a link row cannot exist
            // without both its group and its employee.
            this.HasRequired(t => t.VKDGroup)
                .WithMany(t => t.VKDGroupEmployee)
                .HasForeignKey(d => d.VKDGroupGUID);
        }
    }
}
