/*
 * Maps ExportType to tb_ExportType, with an ExportTypeID the application assigns and a required
 * Description of up to 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ExportTypeMap : EntityTypeConfiguration<ExportType>
    {
        /// <summary>
        /// ExportMap's required link points at ExportTypeID, so an ExportType row with the chosen
        /// ID must exist before an Export that uses it is saved.
        /// </summary>
        public ExportTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.ExportTypeID);

            // Properties
            this.Property(t => t.ExportTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_ExportType");
            this.Property(t => t.ExportTypeID).HasColumnName("ExportTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
