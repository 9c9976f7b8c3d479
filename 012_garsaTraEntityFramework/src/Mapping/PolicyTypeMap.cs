/*
 * Maps PolicyType, the lookup that every Policy must reference, to tb_PolicyType, keyed by
 * PolicyTypeID.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PolicyTypeMap : EntityTypeConfiguration<PolicyType>
    {
        /// <summary>
        /// EF takes PolicyTypeID from the entity on INSERT rather than from the database, so
        /// callers choose the ID. Two new types given the same ID clash on the key.
        /// </summary>
        public PolicyTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.PolicyTypeID);

            // Properties
            this.Property(t => t.PolicyTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_PolicyType");
            this.Property(t => t.PolicyTypeID).HasColumnName("PolicyTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
