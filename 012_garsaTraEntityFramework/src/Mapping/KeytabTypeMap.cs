/*
 * Maps KeytabType to tb_KeytabType, with an application-assigned KeytabTypeID and a required
 * Description of up to 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class KeytabTypeMap : EntityTypeConfiguration<KeytabType>
    {
        /// <summary>
        /// KeytabMap's required link joins Keytab.TypeID to this key, so each Keytab needs a
        /// KeytabType row with that ID already present.
        /// </summary>
        public KeytabTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.KeytabTypeID);

            // Properties
            this.Property(t => t.KeytabTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_KeytabType");
            this.Property(t => t.KeytabTypeID).HasColumnName("KeytabTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
