/*
 * Maps PocketClockEmployee to tb_PocketClockEmployee, keyed by EmployeeGUID plus SessionGUID, so
 * one employee can appear once in each session. It applies length and required rules to
 * EmployeeGUID, EmployeeNumber and Notes, and declares no relationships.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PocketClockEmployeeMap : EntityTypeConfiguration<PocketClockEmployee>
    {
        public PocketClockEmployeeMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EmployeeGUID, t.SessionGUID });

            // Properties
            this.Property(t => t.EmployeeGUID)
                .IsRequired()
                .HasMaxLength(36);

            // EmployeeGUID above is required and capped at 36 characters, so a longer value fails
            // validation on save.
            this.Property(t => t.EmployeeNumber)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Notes)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("tb_PocketClockEmployee");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.SessionGUID).HasColumnName("SessionGUID");
            // FirstName, MiddleName, LastName, Suffix, CellPhone and PIN have no rule in this map,
            // so their nullability and length follow the entity types and EF conventions.
            this.Property(t => t.FirstName).HasColumnName("FirstName");
            this.Property(t => t.MiddleName).HasColumnName("MiddleName");
            this.Property(t => t.LastName).HasColumnName("LastName");
            this.Property(t => t.Suffix).HasColumnName("Suffix");
            this.Property(t => t.EmployeeNumber).HasColumnName("EmployeeNumber");
            this.Property(t => t.HireDate).HasColumnName("HireDate");
            this.Property(t => t.CellPhone).HasColumnName("CellPhone");
            // LanguageID is a plain column; no link to the Language entity is set here.
            this.Property(t => t.LanguageID).HasColumnName("LanguageID");
            this.Property(t => t.PIN).HasColumnName("PIN");
            this.Property(t => t.Notes).HasColumnName("Notes");
            this.Property(t => t.FieldNotes).HasColumnName("FieldNotes");
            this.Property(t => t.FieldNotesImage).HasColumnName("FieldNotesImage");
        }
    }
}
