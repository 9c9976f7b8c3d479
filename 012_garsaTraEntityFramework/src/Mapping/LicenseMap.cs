/*
 * Maps License to tb_License, keyed by the Application and Computer pair, with a required Hash of
 * up to 100 characters.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class LicenseMap : EntityTypeConfiguration<License>
    {
        public LicenseMap()
        {
            // Primary Key
            this.HasKey(t => new { t.Application, t.Computer });

            // Properties
            this.Property(t => t.Application)
                .IsRequired()
                .HasMaxLength(50);

            // Both key parts are required and capped at 50 characters. There is one row per
            // application per computer, and a second row with the same pair fails on the primary
            // key.
            this.Property(t => t.Computer)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Hash)
                .IsRequired()
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("tb_License");
            this.Property(t => t.Application).HasColumnName("Application");
            this.Property(t => t.Computer).HasColumnName("Computer");
            this.Property(t => t.Hash).HasColumnName("Hash");
        }
    }
}
