/*
 * Maps EmployeeParentChild rows in tb_EmployeeParentChild. Each row pairs a parent and a child by
 * their keys, and that pair is the composite primary key, so a given pairing can be stored only
 * once.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EmployeeParentChildMap : EntityTypeConfiguration<EmployeeParentChild>
    {
        public EmployeeParentChildMap()
        {
            // Primary Key
            this.HasKey(t => new { t.ParentGuid, t.ChildGuid });

            // Table & Column Mappings
            this.ToTable("tb_EmployeeParentChild");
            // The property names differ from the column names: ParentGuid reads the EmployeeGUID
            // column and ChildGuid reads the ChildEmployeeGUID column.
            this.Property(t => t.ParentGuid).HasColumnName("EmployeeGUID");
            this.Property(t => t.ChildGuid).HasColumnName("ChildEmployeeGUID");

            // Relationships
            this.HasRequired(t => t.Parent)
                .WithMany(t => t.Parents)
                .HasForeignKey(d => d.ParentGuid);
            this.HasRequired(t => t.Child)
                .WithMany(t => t.Children)
                .HasForeignKey(d => d.ChildGuid);

        }
    }
}
