/*
 * Maps the ContactInfo entity onto the tb_ContactInfo table with the Entity Framework fluent API.
 * All rules are set in the constructor, so they take effect only once an instance is added to a
 * model builder's configurations.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ContactInfoMap : EntityTypeConfiguration<ContactInfo>
    {
        public ContactInfoMap()
        {
            // Primary Key
            this.HasKey(t => t.ContactInfoGUID);

            // Properties
            this.Property(t => t.HolderGUID)
                .IsRequired()
                .HasMaxLength(36);

            // HolderType is required and capped at one character, so a longer or null value fails
            // validation before it is saved.
            this.Property(t => t.HolderType)
                .IsRequired()
                .HasMaxLength(1);

            this.Property(t => t.Data)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.AltData)
                .IsRequired()
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("tb_ContactInfo");
            this.Property(t => t.ContactInfoGUID).HasColumnName("ContactInfoGUID");
            this.Property(t => t.HolderGUID).HasColumnName("HolderGUID");
            this.Property(t => t.HolderType).HasColumnName("HolderType");
            // ContactInfoTypeID gets only a column name here. The required relationship below
            // makes it the link to ContactInfoType, so every row must reference an existing type.
            this.Property(t => t.ContactInfoTypeID).HasColumnName("ContactInfoTypeID");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.AltData).HasColumnName("AltData");

            // Relationships
            this.HasRequired(t => t.ContactInfoType)
                .WithMany(t => t.ContactInfo)
                .HasForeignKey(d => d.ContactInfoTypeID);

        }
    }
}
