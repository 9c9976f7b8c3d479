/*
 * Maps ViewCurrentClocks onto the view vw_CurrentClocks, keyed by SerialNumber together with
 * IssuedDate, so one serial number may appear under several issue dates. Rows that share both
 * values would be read as a single entity.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ViewCurrentClocksMap : EntityTypeConfiguration<ViewCurrentClocks>
    {
        public ViewCurrentClocksMap()
        {
            // Primary Key
            this.HasKey(t => new { t.SerialNumber, t.IssuedDate });

            // Properties
            this.Property(t => t.SerialNumber)
                .IsRequired()
                .HasMaxLength(50);

            // HolderName is required and holds at most 150 characters.
            this.Property(t => t.HolderName)
                .IsRequired()
                .HasMaxLength(150);

            // Table & Column Mappings
            this.ToTable("vw_CurrentClocks");
            this.Property(t => t.SerialNumber).HasColumnName("SerialNumber");
            this.Property(t => t.HolderName).HasColumnName("HolderName");
            this.Property(t => t.IssuedDate).HasColumnName("IssuedDate");
        }
    }
}
