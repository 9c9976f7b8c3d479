/*
 * Maps UDF to table tb_UDF and ties each UDF to its lookup rows. Five text properties are required
 * with length caps, and every property gets an explicit column name. Five relationships link UDF
 * to RegEx, UDFEntityType, UDFGroup, UDFObjectType and UDFValidationType, each of which exposes a
 * UDF collection.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping {
    public class UDFMap:EntityTypeConfiguration<UDF>{

        public UDFMap() {
            this.HasKey(t => t.UDFGUID);
    
            // Properties
            this.Property(t => t.DisplayName)
                .IsRequired()
                .HasMaxLength(400);
    
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(500);
    
            // DefaultData is required but has no HasMaxLength, so unlike the other text columns no
            // length cap is set for it here.
            this.Property(t => t.DefaultData)
                .IsRequired();
    
            this.Property(t => t.HeaderText)
                .IsRequired()
                .HasMaxLength(250);
    
            this.Property(t => t.FooterText)
                .IsRequired()
                .HasMaxLength(250);
    
            this.Property(t => t.PivotName)
                .IsRequired()
                .HasMaxLength(500);
    
            // Table & Column Mappings
            this.ToTable("tb_UDF");
            // Column names are stated explicitly even where they equal the property names, so
            // renaming a property in code does not rename its column.
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");
            this.Property(t => t.DisplayName).HasColumnName("DisplayName");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.UDFObjectTypeID).HasColumnName("UDFObjectTypeID");
            this.Property(t => t.UDFValidationTypeID).HasColumnName("UDFValidationTypeID");
            this.Property(t => t.RegExGUID).HasColumnName("RegExGUID");
            this.Property(t => t.UDFGroupGUID).HasColumnName("UDFGroupGUID");
            this.Property(t => t.Visible).HasColumnName("Visible");
            this.Property(t => t.Display).HasColumnName("Display");
            this.Property(t => t.DisplayOrder).HasColumnName("DisplayOrder");
            this.Property(t => t.DefaultData).HasColumnName("DefaultData");
            this.Property(t => t.HeaderText).HasColumnName("HeaderText");
            this.Property(t => t.FooterText).HasColumnName("FooterText");
            this.Property(t => t.PivotName).HasColumnName("PivotName");
            this.Property(t => t.ALXRequired).HasColumnName("ALXRequired");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
    
            // Relationships
            this.HasOptional(t => t.RegEx)
                .WithMany(t => t.UDF)
                .HasForeignKey(d => d.RegExGUID);
            // The three HasRequired links make UDFEntityTypeID, UDFGroupGUID and UDFObjectTypeID
            // mandatory, so a UDF cannot be saved unless each of them points to an existing row.
            this.HasRequired(t => t.UDFEntityType)
                .WithMany(t => t.UDF)
                .HasForeignKey(d => d.UDFEntityTypeID);
            this.HasRequired(t => t.UDFGroup)
                .WithMany(t => t.UDF)
                .HasForeignKey(d => d.UDFGroupGUID);
            this.HasRequired(t => t.UDFObjectType)
                .WithMany(t => t.UDF)
                .HasForeignKey(d => d.UDFObjectTypeID);
            // Like RegEx above, the validation type is optional, so a UDF without a validation
            // type or regular expression leaves UDFValidationTypeID or RegExGUID null.
            this.HasOptional(t => t.UDFValidationType)
                .WithMany(t => t.UDF)
                .HasForeignKey(d => d.UDFValidationTypeID);
    
        }
    }
}
