/*
 * Maps ContactInfoType, the lookup that ContactInfo rows reference through ContactInfoTypeID, onto
 * tb_ContactInfoType with a required description of at most 50 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ContactInfoTypeMap : EntityTypeConfiguration<ContactInfoType>
    {
        public ContactInfoTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.ContactInfoTypeID);

            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_ContactInfoType");
            // These names equal the property names, so they restate the convention but keep the
            // columns fixed if a property is renamed.
            this.Property(t => t.ContactInfoTypeID).HasColumnName("ContactInfoTypeID");
            this.Property(t => t.Description).HasColumnName("Description");

        }
    }
}
