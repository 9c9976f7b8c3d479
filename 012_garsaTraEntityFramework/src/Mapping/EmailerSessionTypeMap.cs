/*
 * Maps EmailerSessionType, the optional lookup referenced by
 * EmailerSessionHistory.EmailerSessionTypeID, onto tb_EmailerSessionType with required SessionType
 * text of at most 50 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EmailerSessionTypeMap : EntityTypeConfiguration<EmailerSessionType>
    {
        public EmailerSessionTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.EmailerSessionTypeID);

            // Properties
            this.Property(t => t.SessionType)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_EmailerSessionType");
            // The key name matches the class name plus ID convention, so these calls state the
            // defaults explicitly.
            this.Property(t => t.EmailerSessionTypeID).HasColumnName("EmailerSessionTypeID");
            this.Property(t => t.SessionType).HasColumnName("SessionType");


        }
    }
}
