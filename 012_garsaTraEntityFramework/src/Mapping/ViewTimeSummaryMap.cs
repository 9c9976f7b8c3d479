/*
 * Describes the vw_TimeSummary view to Entity Framework as the ViewTimeSummary entity, carrying
 * employee, jobsite and cost code details alongside Hours, Regular, OT1 and OT2 figures. The
 * constructor sets a composite key, length limits on the text columns, and an explicit column name
 * for every mapped property.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ViewTimeSummaryMap : EntityTypeConfiguration<ViewTimeSummary>
    {
        /// <summary>
        /// EF needs a key for every entity, so EmployeeNumber and EmployeeCost together act as one;
        /// rows in the view that share both values would be materialized as the same tracked
        /// instance within a context.
        /// </summary>
        public ViewTimeSummaryMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EmployeeNumber, t.EmployeeCost });

            // Properties
            this.Property(t => t.EmployeeNameFirstNameFirst)
                .HasMaxLength(200);

            this.Property(t => t.EmployeeNameLastNameFirst)
                .HasMaxLength(200);

            // EmployeeNumber is the only text column marked required, matching its role as a key
            // part that cannot be null.
            this.Property(t => t.EmployeeNumber)
                .IsRequired()
                .HasMaxLength(50);

            // EmployeeCost comes from the view's data, so EF is told not to expect the database to
            // generate it.
            this.Property(t => t.EmployeeCost)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.EmployeeCategory)
                .HasMaxLength(50);

            this.Property(t => t.JobsiteName)
                .HasMaxLength(150);

            this.Property(t => t.JobsiteNumber)
                .HasMaxLength(50);

            this.Property(t => t.JobsiteCategory)
                .HasMaxLength(50);

            this.Property(t => t.CostCodeName)
                .HasMaxLength(100);

            this.Property(t => t.CostCodeNumber)
                .HasMaxLength(50);

            this.Property(t => t.CostCodeCategory)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("vw_TimeSummary");
            // WorkDate, the three Cost columns, Hours, Regular, OT1 and OT2 receive only a column
            // name, so whether they accept null follows from their property types.
            this.Property(t => t.WorkDate).HasColumnName("WorkDate");
            this.Property(t => t.EmployeeNameFirstNameFirst).HasColumnName("EmployeeNameFirstNameFirst");
            this.Property(t => t.EmployeeNameLastNameFirst).HasColumnName("EmployeeNameLastNameFirst");
            this.Property(t => t.EmployeeNumber).HasColumnName("EmployeeNumber");
            this.Property(t => t.EmployeeCost).HasColumnName("EmployeeCost");
            this.Property(t => t.EmployeeCategory).HasColumnName("EmployeeCategory");
            this.Property(t => t.JobsiteName).HasColumnName("JobsiteName");
            this.Property(t => t.JobsiteNumber).HasColumnName("JobsiteNumber");
            this.Property(t => t.JobsiteCost).HasColumnName("JobsiteCost");
            this.Property(t => t.JobsiteCategory).HasColumnName("JobsiteCategory");
            this.Property(t => t.CostCodeName).HasColumnName("CostCodeName");
            this.Property(t => t.CostCodeNumber).HasColumnName("CostCodeNumber");
            this.Property(t => t.CostCodeCost).HasColumnName("CostCodeCost");
            this.Property(t => t.CostCodeCategory).HasColumnName("CostCodeCategory");
            this.Property(t => t.Hours).HasColumnName("Hours");
            this.Property(t => t.Regular).HasColumnName("Regular");
            this.Property(t => t.OT1).HasColumnName("OT1");
            this.Property(t => t.OT2).HasColumnName("OT2");
        }
    }
}
