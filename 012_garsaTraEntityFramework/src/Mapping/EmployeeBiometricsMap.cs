/*
 * Maps EmployeeBiometrics onto tb_EmployeeBiometrics, with one row per fingerprint keyed by
 * FingerprintGUID. Each row belongs to one Employee through EmployeeGUID.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EmployeeBiometricsMap : EntityTypeConfiguration<EmployeeBiometrics>
    {
        public EmployeeBiometricsMap()
        {
            // Primary Key
            this.HasKey(t => t.FingerprintGUID);


            // Table & Column Mappings
            this.ToTable("tb_EmployeeBiometrics");
            this.Property(t => t.FingerprintGUID).HasColumnName("FingerprintGUID");
            // EmployeeGUID is the foreign key of the required relationship below, so an employee
            // may have many fingerprint rows, but each row needs an existing employee.
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.Finger).HasColumnName("Finger");
            // Fingerprint and DeviceName get no length or required rule, so their column types
            // follow the property types.
            this.Property(t => t.Fingerprint).HasColumnName("Fingerprint");
            this.Property(t => t.DeviceName).HasColumnName("DeviceName");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.ModifyDate).HasColumnName("ModifyDate");

            // Relationships
            this.HasRequired(t => t.Employee)
                .WithMany(t => t.EmployeeBiometrics)
                .HasForeignKey(d => d.EmployeeGUID);

        }
    }
}
