/*
 * Maps UDFValidationType to table tb_UDFValidationType, keyed by UDFValidationTypeID and with a
 * required Type.
 */
using garsaTra.EntityFramework.Entities;
using System;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace garsaTra.EntityFramework.Mapping {
    public class UDFValidationTypeMap:EntityTypeConfiguration<UDFValidationType>{
        /// <summary>
        /// Key generation is switched off below, so the database does not generate the ID and each
        /// new row must carry its ID when saved.
        /// </summary>
        public UDFValidationTypeMap() {
            // Primary Key
            this.HasKey(t => t.UDFValidationTypeID);
    
            // Properties
            this.Property(t => t.UDFValidationTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
    
            this.Property(t => t.Type)
                .IsRequired();
    
            // Table & Column Mappings
            this.ToTable("tb_UDFValidationType");
            this.Property(t => t.UDFValidationTypeID).HasColumnName("UDFValidationTypeID");
            this.Property(t => t.Type).HasColumnName("Type");
        }
    }
}
