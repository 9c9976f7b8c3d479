/*
 * Maps LoginType to tb_LoginType, with an application-assigned LoginTypeID and a required
 * Description of up to 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class LoginTypeMap : EntityTypeConfiguration<LoginType>
    {
        /// <summary>
        /// DatabaseGeneratedOption.None means new rows are inserted with the LoginTypeID set in
        /// code, and EF does not read a generated value back after the insert.
        /// </summary>
        public LoginTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.LoginTypeID);

            // Properties
            this.Property(t => t.LoginTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_LoginType");
            this.Property(t => t.LoginTypeID).HasColumnName("LoginTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
