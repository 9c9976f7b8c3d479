/*
 * Maps PocketClockSite to tb_PocketClockSite under a two-part key of SiteGUID and SessionGUID, so
 * one SiteGUID may recur under different sessions. EF6 builds its model from these facets and, on
 * SaveChanges, rejects null required values and strings over their limit.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PocketClockSiteMap : EntityTypeConfiguration<PocketClockSite>
    {
        public PocketClockSiteMap()
        {
            // Primary Key
            this.HasKey(t => new { t.SiteGUID, t.SessionGUID });

            // Properties
            this.Property(t => t.SiteGUID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // SiteNumber has a length limit but no IsRequired, so unlike Name and ContactName it
            // may be null.
            this.Property(t => t.SiteNumber)
                .HasMaxLength(50);

            this.Property(t => t.ContactName)
                .IsRequired()
                .HasMaxLength(200);

            // Notes is required with no length limit; FieldNotes and FieldNotesImage get only
            // column names, so they keep EF's defaults.
            this.Property(t => t.Notes)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("tb_PocketClockSite");
            this.Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            this.Property(t => t.SessionGUID).HasColumnName("SessionGUID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.SiteNumber).HasColumnName("SiteNumber");
            this.Property(t => t.ContactName).HasColumnName("ContactName");
            this.Property(t => t.Notes).HasColumnName("Notes");
            this.Property(t => t.FieldNotes).HasColumnName("FieldNotes");
            this.Property(t => t.FieldNotesImage).HasColumnName("FieldNotesImage");
        }
    }
}
