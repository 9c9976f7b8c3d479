/*
 * Maps FieldNotes to tb_FieldNotes, with a GUID key, required Notes text and three links: an
 * optional session through TransferSessionGUID, an optional creating Employee through
 * CreatedByEmployeeGUID, and a required FieldNotesType. The foreign key names differ from the
 * navigation names, so the HasForeignKey calls are what tie each pair together.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class FieldNotesMap : EntityTypeConfiguration<FieldNotes>
    {
        public FieldNotesMap()
        {
            // Primary Key
            this.HasKey(t => t.FieldNotesGUID);

            // Properties
            this.Property(t => t.Notes)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("tb_FieldNotes");
            // EntityGUID, Image, MimeType and GeoCoordinate are plain columns, with no rule or
            // relationship set here.
            this.Property(t => t.FieldNotesGUID).HasColumnName("FieldNotesGUID");
            this.Property(t => t.FieldNotesTypeID).HasColumnName("FieldNotesTypeID");
            this.Property(t => t.EntityGUID).HasColumnName("EntityGUID");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.Notes).HasColumnName("Notes");
            this.Property(t => t.EnteredDate).HasColumnName("EnteredDate");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.Image).HasColumnName("Image");
            this.Property(t => t.TransferSessionGUID).HasColumnName("TransferSessionGUID");
            this.Property(t => t.MimeType).HasColumnName("MimeType");
            this.Property(t => t.GeoCoordinate).HasColumnName("GeoCoordinate");
            this.Property(t => t.CreatedByEmployeeGUID).HasColumnName("CreatedByEmployeeGUID");

            // Relationships
            this.HasOptional(t => t.EmailerSessionHistory)
                .WithMany(t => t.FieldNotes)
                .HasForeignKey(d => d.TransferSessionGUID);
            // Both optional links let their foreign key be null, so a note can exist without a
            // transfer session or a known creator. FieldNotesTypeID must match a FieldNotesType
            // row.
            this.HasOptional(t => t.Employee)
                .WithMany(t => t.FieldNotes)
                .HasForeignKey(d => d.CreatedByEmployeeGUID);
            this.HasRequired(t => t.FieldNotesType)
                .WithMany(t => t.FieldNotes)
                .HasForeignKey(d => d.FieldNotesTypeID);
        }
    }
}
