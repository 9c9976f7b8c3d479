/*
 * Maps the join between locations and cost codes. Rows are keyed by the pair of GUIDs, so a
 * location and a cost code can be linked only once. Each side exposes its links through a
 * collection named SiteActivityHierarchies.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class LocationCostCodeHierarchyMap : EntityTypeConfiguration<LocationCostCodeHierarchy>
    {
        public LocationCostCodeHierarchyMap()
        {
            // Primary Key
            this.HasKey(t => new {t.LocationGUID, t.CostCodeGUID});

            // Table & Column Mappings
            this.ToTable("LocationCostCodeHierarchy");
            this.Property(t => t.LocationGUID).HasColumnName("LocationGUID");
            this.Property(t => t.CostCodeGUID).HasColumnName("CostCodeGUID");

            // Relationships
            this.HasRequired(t => t.Location)
                .WithMany(t => t.SiteActivityHierarchies)
                .HasForeignKey(d => d.LocationGUID);
            // Both ends are required, so a link row needs an existing location and an existing
            // cost code.
            this.HasRequired(t => t.CostCode)
                .WithMany(t => t.SiteActivityHierarchies)
                .HasForeignKey(d => d.CostCodeGUID);
        }
    }
}
