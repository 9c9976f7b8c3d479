/*
 * Maps PolicyGroupType, the lookup that each PolicyGroup must reference, to tb_PolicyGroupType,
 * keyed by PolicyGroupTypeID.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class PolicyGroupTypeMap : EntityTypeConfiguration<PolicyGroupType>
    {
        /// <summary>
        /// With database generation off, EF sends the PolicyGroupTypeID set on the entity in the
        /// INSERT. A new type therefore needs its ID before SaveChanges, and an int ID left unset
        /// goes in as 0.
        /// </summary>
        public PolicyGroupTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.PolicyGroupTypeID);

            // Properties
            this.Property(t => t.PolicyGroupTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_PolicyGroupType");
            this.Property(t => t.PolicyGroupTypeID).HasColumnName("PolicyGroupTypeID");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
