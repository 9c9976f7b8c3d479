/*
 * Maps ReportFavorite to tb_ReportFavorite. Its only mapped column is the key ReportID, a required
 * string of up to 500 characters, so storing a ReportID already present violates the key.
 */
using System.Data.Common;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ReportFavoriteMap : EntityTypeConfiguration<ReportFavorite>
    {
        public ReportFavoriteMap()
        {
            // Primary Key
            HasKey(t => t.ReportID);

            // Properties
            Property(t => t.ReportID)
                .IsRequired()
                .HasMaxLength(500);

            // Table & Column Mappings
            ToTable("tb_ReportFavorite");
            Property(t => t.ReportID).HasColumnName("ReportID");
        }
    }
}
