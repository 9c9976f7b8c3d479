/*
 * Maps EmployeeWorkDateFlag to tb_EmployeeWorkDateFlag, one Flag per employee and work date, with
 * every row required to belong to an Employee.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EmployeeWorkDateFlagMap : EntityTypeConfiguration<EmployeeWorkDateFlag>
    {
        /// <summary>
        /// The key pairs EmployeeGUID with WorkDate, so a second flag for the same employee and
        /// date is a duplicate key; DbSet.Find takes the two values in this order.
        /// </summary>
        public EmployeeWorkDateFlagMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EmployeeGUID, t.WorkDate });

            // Properties
            // Table & Column Mappings
            this.ToTable("tb_EmployeeWorkDateFlag");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.WorkDate).HasColumnName("WorkDate");
            this.Property(t => t.Flag).HasColumnName("Flag");

            // Relationships
            this.HasRequired(t => t.Employee)
                .WithMany(t => t.EmployeeWorkDateFlag)
                .HasForeignKey(d => d.EmployeeGUID);
        }
    }
}
