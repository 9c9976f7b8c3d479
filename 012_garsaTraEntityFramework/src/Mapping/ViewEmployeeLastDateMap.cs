/*
 * Maps ViewEmployeeLastDate onto vw_EmployeeLastDate, with a composite key of employee and touch
 * date, plus length and nullability rules for the text columns.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;


namespace garsaTra.EntityFramework.Mapping
{
    public class ViewEmployeeLastDateMap : EntityTypeConfiguration<ViewEmployeeLastDate>
    {
        public ViewEmployeeLastDateMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EmployeeGUID, t.TouchDate });

            // Properties
            this.Property(t => t.EmployeeGUID)
                .IsRequired()
                .HasMaxLength(100);

            // ActivityGUID stays outside the key and is not marked required, so it may be null;
            // only its length is capped at 100.
            this.Property(t => t.ActivityGUID)
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("vw_EmployeeLastDate");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            this.Property(t => t.TouchDate).HasColumnName("TouchDate");
        }
    }
}
