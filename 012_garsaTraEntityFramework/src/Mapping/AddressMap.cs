/*
 * Maps postal addresses to tb_Address with a GUID key and a required country. Besides text length
 * limits, it sets decimal precision for the coordinate and radius columns. It also marks
 * GEOFenceRadius as computed by the database, so Entity Framework never writes that column and
 * reads it back after saving.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
	public class AddressMap : EntityTypeConfiguration<Address>
	{
		public AddressMap()
		{
			// Primary Key
			HasKey(t => t.AddressGUID);

			// Properties
			Property(t => t.Address1).IsRequired().HasMaxLength(150);
			// Address2 is required as well, so a null value is rejected.
			Property(t => t.Address2).IsRequired().HasMaxLength(150);
			Property(t => t.City).IsRequired().HasMaxLength(50);
			Property(t => t.State).IsRequired().HasMaxLength(50);
			Property(t => t.Zip).IsRequired().HasMaxLength(20);

			// Table & Column Mappings
			ToTable("tb_Address");
			Property(t => t.AddressGUID).HasColumnName("AddressGUID");
			Property(t => t.Address1).HasColumnName("Address1");
			Property(t => t.Address2).HasColumnName("Address2");
			Property(t => t.City).HasColumnName("City");
			Property(t => t.State).HasColumnName("State");
			Property(t => t.Zip).HasColumnName("Zip");
			Property(t => t.CountryID).HasColumnName("CountryID");
			Property(t => t.Latitude).HasColumnName("Latitude");
			Property(t => t.Longitude).HasColumnName("Longitude");
			Property(t => t.CreatedDate).HasColumnName("CreatedDate");
			Property(t => t.Radius).HasColumnName("Radius");

			// Precise the decimal column properties
			Property(t => t.Latitude).HasPrecision(18, 10);
			Property(t => t.Longitude).HasPrecision(18, 10);
			// Radius allows 4 whole digits and 5 decimals, so values of 10000 or more do not fit.
			Property(t => t.Radius).HasPrecision(9, 5);
			Property(t => t.GEOFenceRadius).HasColumnName("GEOFenceRadius").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);

			// Relationships
			HasRequired(t => t.Country)
				.WithMany(t => t.Address)
				.HasForeignKey(d => d.CountryID);

		}
	}
}
