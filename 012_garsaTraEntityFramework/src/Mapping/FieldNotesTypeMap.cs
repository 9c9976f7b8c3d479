/*
 * Maps FieldNotesType to tb_FieldNotesType, keyed by an application-assigned FieldNotesTypeID,
 * with a required Description of up to 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class FieldNotesTypeMap : EntityTypeConfiguration<FieldNotesType>
    {
        /// <summary>
        /// The FieldNotes collection on this type is defined by the required relationship in
        /// FieldNotesMap, which joins on FieldNotesTypeID.
        /// </summary>
        public FieldNotesTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.FieldNotesTypeID);

            // Properties
            this.Property(t => t.FieldNotesTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_FieldNotesType");
            this.Property(t => t.FieldNotesTypeID).HasColumnName("FieldNotesTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
