/*
 * Maps EmployeeAlias onto tb_EmployeeAlias, pairing an employee with an alias GUID.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EmployeeAliasMap : EntityTypeConfiguration<EmployeeAlias>
    {
        public EmployeeAliasMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EmployeeGUID, t.AliasGUID });

            // Table & Column Mappings
            this.ToTable("tb_EmployeeAlias");
            // The composite key makes each EmployeeGUID and AliasGUID pair unique, and Find takes
            // the key values in that order. Only the employee side has a relationship, so
            // AliasGUID is not tied to any entity here.
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.AliasGUID).HasColumnName("AliasGUID");

            // Relationships
            this.HasRequired(t => t.Employee)
                .WithMany(t => t.EmployeeAlias)
                .HasForeignKey(d => d.EmployeeGUID);

        }
    }
}
