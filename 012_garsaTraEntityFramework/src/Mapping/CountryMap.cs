/*
 * Maps Country onto tb_Country, with a required name of up to 50 characters and an optional code
 * of up to 5.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class CountryMap : EntityTypeConfiguration<Country>
    {
        public CountryMap()
        {
            // Primary Key
            this.HasKey(t => t.CountryID);

            // Properties
            this.Property(t => t.CountryName)
                .IsRequired()
                .HasMaxLength(50);

            // There is no IsRequired here, so CountryCode may be null and only its length is
            // capped.
            this.Property(t => t.CountryCode)
                .HasMaxLength(5);

            // Table & Column Mappings
            this.ToTable("tb_Country");
            this.Property(t => t.CountryID).HasColumnName("CountryID");
            // The CountryName property is stored in a column named Country, so raw SQL against the
            // table must use that name.
            this.Property(t => t.CountryName).HasColumnName("Country");
            this.Property(t => t.CountryCode).HasColumnName("CountryCode");
        }
    }
}
