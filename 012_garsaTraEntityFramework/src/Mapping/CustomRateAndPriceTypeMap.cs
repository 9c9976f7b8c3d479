/*
 * Maps the CustomRateAndPriceType lookup entity for Entity Framework 6 to the singular
 * CustomRateAndPriceType table, with its ID as key and a description that may not be null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping {
    public class CustomRateAndPriceTypeMap : EntityTypeConfiguration<CustomRateAndPriceType> {

        public CustomRateAndPriceTypeMap() {

            // Primary Key
            HasKey(t => t.CustomRateAndPriceTypeID);
            
            // Properties 
            Property(t => t.Description).IsRequired();

            // Table & Column Mappings 
            ToTable("CustomRateAndPriceType");
            // Explicit names keep these columns fixed even if the properties are renamed.
            Property(t => t.CustomRateAndPriceTypeID).HasColumnName("CustomRateAndPriceTypeID");
            Property(t => t.Description).HasColumnName("Description");
        }
    }
}
