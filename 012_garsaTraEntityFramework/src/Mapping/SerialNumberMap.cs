/*
 * Maps tb_SerialNumber rows, keyed by Sequence. Each row holds a serial number string, a required
 * hash, a Users value and a creation date, and is tied to one application record through a
 * required MitaToApplication relationship.
 */
using System.ComponentModel.DataAnnotations;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class SerialNumberMap : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<SerialNumber>
    {
        public SerialNumberMap()
        {
            // Primary Key
            this.HasKey(t => t.Sequence);

            // Properties
            this.Property(t => t.ApplicationSerialNumber)
                .IsRequired()
                .HasMaxLength(150);

            // Application is both a required string and the foreign key to MitaToApplication, so
            // its length of 50 must match that entity's key.
            this.Property(t => t.Application)
                .IsRequired()
                .HasMaxLength(50);

            // Hash is required, and its value may hold at most 100 characters.
            this.Property(t => t.Hash)
                .IsRequired()
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("tb_SerialNumber");
            this.Property(t => t.Sequence).HasColumnName("Sequence");
            // A member of SerialNumber cannot itself be named SerialNumber in C#, so the property
            // is called ApplicationSerialNumber and this mapping keeps the column named
            // SerialNumber.
            this.Property(t => t.ApplicationSerialNumber).HasColumnName("SerialNumber");
            this.Property(t => t.Application).HasColumnName("Application");
            this.Property(t => t.Users).HasColumnName("Users");
            this.Property(t => t.Hash).HasColumnName("Hash");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");

            // Relationships
            this.HasRequired(t => t.MitaToApplication)
                .WithMany(t => t.SerialNumbers)
                .HasForeignKey(d => d.Application);

        }
    }
}
