/*
 * Maps UDFGroupType to table tb_UDFGroupType, keyed by UDFGroupTypeID, with a required Name of at
 * most 500 characters; the link to its groups is configured from the UDFGroup side.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping {
    public class UDFGroupTypeMap:EntityTypeConfiguration<UDFGroupType>{
        public UDFGroupTypeMap() {
            this.HasKey(t => t.UDFGroupTypeID);
    
            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(500);
    
            // Table & Column Mappings
            this.ToTable("tb_UDFGroupType");
            this.Property(t => t.UDFGroupTypeID).HasColumnName("UDFGroupTypeID");
            this.Property(t => t.Name).HasColumnName("Name");
        }
    }
}
