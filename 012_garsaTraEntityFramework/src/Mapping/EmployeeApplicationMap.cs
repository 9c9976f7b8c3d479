/*
 * Maps the EmployeeApplication join entity to tb_EmployeeApplication. Its key is the pair of
 * EmployeeGUID and Application, so each part of the key is also a required foreign key. One part
 * links to the Employees navigation and the other to Applications, and each of those sides exposes
 * the rows through its EmployeeApplications collection.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EmployeeApplicationMap : EntityTypeConfiguration<EmployeeApplication>
    {
        public EmployeeApplicationMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EmployeeGUID, t.Application });

            // Properties
            this.Property(t => t.Application)
	            .IsRequired()
	            .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_EmployeeApplication");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.Application).HasColumnName("Application");

            // Relationships
            this.HasRequired(t => t.Employees)
                .WithMany(t => t.EmployeeApplications)
                .HasForeignKey(d => d.EmployeeGUID);
            // Application is a required string of at most 50 characters, so the key it references
            // on the Applications side has to be a matching string.
            this.HasRequired(t => t.Applications)
                .WithMany(t => t.EmployeeApplications)
                .HasForeignKey(d => d.Application);

        }
    }
}
