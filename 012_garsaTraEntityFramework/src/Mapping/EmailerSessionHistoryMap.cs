/*
 * Maps EmailerSessionHistory onto tb_EmailerSessionHistory. Each row must point at an
 * EmailerSessionStatus through SessionStatusID and may point at an EmailerSessionType through
 * EmailerSessionTypeID. The counts, file size and note are mapped by column name only.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EmailerSessionHistoryMap : EntityTypeConfiguration<EmailerSessionHistory>
    {
        public EmailerSessionHistoryMap()
        {
            // Primary Key
            this.HasKey(t => t.EmailerSessionGUID);

            // Properties
            this.Property(t => t.SiteDescription)
                .HasMaxLength(80);

            // Neither SiteDescription nor FileName is required; their lengths are capped at 80 and
            // 256 characters.
            this.Property(t => t.FileName)
                .HasMaxLength(256);

            // Table & Column Mappings
            this.ToTable("tb_EmailerSessionHistory");
            this.Property(t => t.EmailerSessionGUID).HasColumnName("EmailerSessionGUID");
            this.Property(t => t.SessionDate).HasColumnName("SessionDate");
            // SessionStatusID is the foreign key for the required status relationship below, so
            // every history row needs a matching status row.
            this.Property(t => t.SessionStatusID).HasColumnName("SessionStatusID");
            this.Property(t => t.Note).HasColumnName("Note");
            this.Property(t => t.SessionCount).HasColumnName("SessionCount");
            this.Property(t => t.EventCount).HasColumnName("EventCount");
            this.Property(t => t.KeytabAssignmentCount).HasColumnName("KeytabAssignmentCount");
            this.Property(t => t.EmployeeCount).HasColumnName("EmployeeCount");
            this.Property(t => t.FileSize).HasColumnName("FileSize");
            this.Property(t => t.SiteDescription).HasColumnName("SiteDescription");
            this.Property(t => t.FileName).HasColumnName("FileName");
            this.Property(t => t.EmailerSessionTypeID).HasColumnName("EmailerSessionTypeID");

            // Relationships
            this.HasRequired(t => t.EmailerSessionStatus)
                .WithMany(t => t.EmailerSessionHistory)
                .HasForeignKey(d => d.SessionStatusID);

            // HasOptional lets a history row have no session type, with EmailerSessionTypeID left
            // null. The status relationship above, by contrast, is required.
            this.HasOptional(t => t.EmailerSessionType)
                .WithMany(t => t.EmailerSessionHistory)
                .HasForeignKey(d => d.EmailerSessionTypeID);

        }
    }
}
