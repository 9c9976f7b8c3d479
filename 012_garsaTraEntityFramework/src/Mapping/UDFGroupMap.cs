/*
 * Maps UDFGroup to table tb_UDFGroup with a GUID key, a required DisplayName capped at 500
 * characters, and a required link to one UDFGroupType.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping {
    public class UDFGroupMap:EntityTypeConfiguration<UDFGroup>{
        public UDFGroupMap() {
            this.HasKey(t => t.UDFGroupGUID);
    
            // Properties
            this.Property(t => t.DisplayName)
                .IsRequired()
                .HasMaxLength(500);
    
            // Table & Column Mappings
            this.ToTable("tb_UDFGroup");
            this.Property(t => t.UDFGroupGUID).HasColumnName("UDFGroupGUID");
            this.Property(t => t.DisplayName).HasColumnName("DisplayName");
            this.Property(t => t.DisplayOrder).HasColumnName("DisplayOrder");
            // HasRequired below makes this column the non-nullable foreign key, so every group
            // must reference an existing group type.
            this.Property(t => t.UDFGroupTypeID).HasColumnName("UDFGroupTypeID");
    
            // Relationships
            this.HasRequired(t => t.UDFGroupType)
                .WithMany(t => t.UDFGroup)
                .HasForeignKey(d => d.UDFGroupTypeID);
    
        }
    }
}
