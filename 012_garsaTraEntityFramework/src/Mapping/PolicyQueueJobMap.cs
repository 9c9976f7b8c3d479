/*
 * Maps PolicyQueueJob rows to tb_PolicyQueueJobs keyed on Id. It sets only column names and one
 * optional column, and it configures no relationship.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PolicyQueueJobMap : EntityTypeConfiguration<PolicyQueueJob>
    {
        public PolicyQueueJobMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Table & Column Mappings
            this.ToTable("tb_PolicyQueueJobs");
            this.Property(t => t.Id).HasColumnName("Id");
            // EmployeeId is a plain column here; with no relationship set up, this map declares no
            // link from a job to an employee.
            this.Property(t => t.EmployeeId).HasColumnName("EmployeeId");
            this.Property(t => t.RangeStartDate).HasColumnName("RangeStartDate");
            this.Property(t => t.RangeStopDate).HasColumnName("RangeStopDate");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.DebugNotes).HasColumnName("DebugNotes");
            // IsOptional makes ModifiedOn a nullable column, so a job row can be stored with no
            // ModifiedOn value.
            this.Property(t => t.ModifiedOn).HasColumnName("ModifiedOn")
                .IsOptional();
        }
    }
}
