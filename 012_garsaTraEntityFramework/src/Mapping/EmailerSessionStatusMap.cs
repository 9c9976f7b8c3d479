/*
 * Maps EmailerSessionStatus, the lookup referenced by EmailerSessionHistory.SessionStatusID, onto
 * tb_EmailerSessionStatus with a required description of at most 50 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EmailerSessionStatusMap : EntityTypeConfiguration<EmailerSessionStatus>
    {
        public EmailerSessionStatusMap()
        {
            // Primary Key
            this.HasKey(t => t.SessionStatusID);

            // Properties
            this.Property(t => t.StatusDescription)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_EmailerSessionStatus");
            // SessionStatusID does not follow the class name plus ID convention, so the HasKey
            // call above is what makes it the key.
            this.Property(t => t.SessionStatusID).HasColumnName("SessionStatusID");
            this.Property(t => t.StatusDescription).HasColumnName("StatusDescription");


        }
    }
}
