/*
 * Maps Dates onto tb_Dates, a single-column table whose Date value is also the primary key, so
 * each date can appear only once.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class DatesMap : EntityTypeConfiguration<Dates>
    {
        public DatesMap()
        {
            // Primary Key
            this.HasKey(t => t.Date);

            // Table & Column Mappings
            this.ToTable("tb_Dates");
            this.Property(t => t.Date).HasColumnName("Date");
        }
    }
}
