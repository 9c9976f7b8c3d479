/*
 * Maps ViewBudgetTimeHelper onto vw_BudgetTimeHelper with four GUID columns and no relationships.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ViewBudgetTimeHelperMap : EntityTypeConfiguration<ViewBudgetTimeHelper>
    {
        public ViewBudgetTimeHelperMap()
        {
            // Primary Key
            this.HasKey(t => new { t.BudgetGUID, t.SiteGUID });

            // BudgetGUID and SiteGUID together act as the key, so source rows sharing that pair
            // resolve to one entity instance in tracked queries.
            this.ToTable("vw_BudgetTimeHelper");
            this.Property(t => t.BudgetGUID).HasColumnName("BudgetGUID");
            this.Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            this.Property(t => t.BudgetItemActivityGUID).HasColumnName("BudgetItemActivityGUID");
            this.Property(t => t.TimeRecordActivityGUID).HasColumnName("TimeRecordActivityGUID");
        }
    }
}
