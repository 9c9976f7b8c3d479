/*
 * Maps the ViewEmployeeAlias entity onto vw_EmployeeAlias through the Entity Framework fluent API,
 * keyed by the employee and alias pair.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;


namespace garsaTra.EntityFramework.Mapping
{
    public class ViewEmployeeAliasMap : EntityTypeConfiguration<ViewEmployeeAlias>
    {
        /// <summary>
        /// Rows sharing the same pair would materialize as a single tracked entity.
        /// </summary>
        public ViewEmployeeAliasMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EmployeeGUID, t.AliasGUID });

            // Table & Column Mappings
            this.ToTable("vw_EmployeeAlias");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.AliasGUID).HasColumnName("AliasGUID");
        }
    }
}
