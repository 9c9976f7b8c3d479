/*
 * Maps ViewActiveEmployees onto the database view vw_ActiveEmployees through ToTable, giving EF
 * EmployeeGUID as the key it needs to identify rows. Each employee GUID should appear only once in
 * the view, because tracked rows with equal keys come back as one entity.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ViewActiveEmployeesMap : EntityTypeConfiguration<ViewActiveEmployees>
    {
        public ViewActiveEmployeesMap()
        {
            // Primary Key
            this.HasKey(t => t.EmployeeGUID);

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("vw_ActiveEmployees");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.Name).HasColumnName("Name");
        }
    }
}
