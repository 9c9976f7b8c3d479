/*
 * Maps EmployeeType to tb_EmployeeType with key EmployeeTypeID and a required Description of at
 * most 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EmployeeTypeMap : EntityTypeConfiguration<EmployeeType>
    {
        /// <summary>
        /// DatabaseGeneratedOption.None means inserts must supply EmployeeTypeID; otherwise EF's
        /// convention would treat a single numeric key as an identity column.
        /// </summary>
        public EmployeeTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.EmployeeTypeID);

            // Properties
            this.Property(t => t.EmployeeTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_EmployeeType");
            this.Property(t => t.EmployeeTypeID).HasColumnName("EmployeeTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
