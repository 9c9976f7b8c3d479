/*
 * Maps UDFObjectType to table tb_UDFObjectType, with a required Name of up to 150 characters and a
 * required Type of up to 500.
 */
using garsaTra.EntityFramework.Entities;
using System;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping {
    public class UDFObjectTypeMap:EntityTypeConfiguration<UDFObjectType>{
        public UDFObjectTypeMap() {
            // Primary Key
            this.HasKey(t => t.UDFObjectTypeID);
    
            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(150);
    
            this.Property(t => t.Type)
                .IsRequired()
                .HasMaxLength(500);
    
            // Table & Column Mappings
            this.ToTable("tb_UDFObjectType");
            this.Property(t => t.UDFObjectTypeID).HasColumnName("UDFObjectTypeID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Type).HasColumnName("Type");
            // Unlike Name and Type, Data has no IsRequired or length setting here, so EF
            // conventions decide both.
            this.Property(t => t.Data).HasColumnName("Data");
        }
    }
}
