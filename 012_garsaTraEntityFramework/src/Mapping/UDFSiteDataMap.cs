/*
 * Maps UDFSiteData to table tb_UDFSiteData, the site counterpart of the material data mapping.
 * Each row pairs one UDF with one site and holds Data and an optional UDFValues link.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping {
    public class UDFSiteDataMap:EntityTypeConfiguration<UDFSiteData>{

        /// <summary>
        /// The key is UDFGUID and SiteGUID together, so each site has at most one row per UDF.
        /// </summary>
        public UDFSiteDataMap() {
            // Primary Key
            this.HasKey(t => new { t.UDFGUID, t.SiteGUID });
    
            // Table & Column Mappings
            this.ToTable("tb_UDFSiteData");
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            this.Property(t => t.UDFValuesGUID).HasColumnName("UDFValuesGUID");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");
    
            // Relationships
            this.HasRequired(t => t.Site)
                .WithMany(t => t.UDFSiteData)
                .HasForeignKey(d => d.SiteGUID);
            this.HasRequired(t => t.UDF)
                .WithMany(t => t.UDFSiteData)
                .HasForeignKey(d => d.UDFGUID);
            // Because UDFGUID is part of this foreign key, a site row can only point at a
            // UDFValues entry of its own UDF.
            this.HasOptional(t => t.UDFValues)
                .WithMany(t => t.UDFSiteData)
                .HasForeignKey(d => new { d.UDFGUID, d.UDFValuesGUID });
    
        }
    }
}
