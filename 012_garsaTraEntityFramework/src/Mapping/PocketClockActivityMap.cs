/*
 * Maps PocketClockActivity to tb_PocketClockActivity, keyed by ActivityGUID together with
 * SessionGUID, so the same activity may appear once per session. Text rules apply to ActivityGUID,
 * Description, ActivityNumber and Notes, and no relationships are declared.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PocketClockActivityMap : EntityTypeConfiguration<PocketClockActivity>
    {
        public PocketClockActivityMap()
        {
            // Primary Key
            this.HasKey(t => new { t.ActivityGUID, t.SessionGUID });

            // Properties
            this.Property(t => t.ActivityGUID)
                .IsRequired()
                .HasMaxLength(100);

            // ActivityGUID, part of the key, is required and capped at 100 characters.
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // ActivityNumber has only a length cap and may be null, while Description and Notes
            // are required.
            this.Property(t => t.ActivityNumber)
                .HasMaxLength(50);

            this.Property(t => t.Notes)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("tb_PocketClockActivity");
            this.Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            this.Property(t => t.SessionGUID).HasColumnName("SessionGUID");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.LanguageID).HasColumnName("LanguageID");
            this.Property(t => t.ActivityNumber).HasColumnName("ActivityNumber");
            this.Property(t => t.Notes).HasColumnName("Notes");
            // FieldNotes and FieldNotesImage are plain columns here, separate from the FieldNotes
            // entity mapped in FieldNotesMap.
            this.Property(t => t.FieldNotes).HasColumnName("FieldNotes");
            this.Property(t => t.FieldNotesImage).HasColumnName("FieldNotesImage");
        }
    }
}
