/*
 * Maps the DataFieldType lookup entity for Entity Framework 6 to the DataFieldTypes table, with a
 * key whose values the application supplies and two required strings of up to 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class DataFieldTypeMap : EntityTypeConfiguration<DataFieldType>
    {
        /// <summary>
        /// Because the key is marked as not database generated, each new DataFieldType needs its ID
        /// assigned in code before insert; otherwise the insert uses whatever value the property
        /// already holds.
        /// </summary>
        public DataFieldTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.DataFieldTypeID);

            // Don't generate key
            this.Property(t => t.DataFieldTypeID)
                    .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);


            // Properties
            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.BaseType)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("DataFieldTypes");
            this.Property(t => t.DataFieldTypeID).HasColumnName("DataFieldTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.BaseType).HasColumnName("BaseType");

        }
    }
}
