/*
 * Maps the SecurityRoleOption join table tb_SecurityRoleOption. Its composite key of
 * SecurityRoleGUID and SecurityOptionGUID lets each role-option pair appear only once.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class SecurityRoleOptionMap : EntityTypeConfiguration<SecurityRoleOption>
    {
        public SecurityRoleOptionMap()
        {
            // Primary Key
            this.HasKey(t => new { t.SecurityRoleGUID, t.SecurityOptionGUID });

            // Table & Column Mappings
            this.ToTable("tb_SecurityRoleOption");
            this.Property(t => t.SecurityRoleGUID).HasColumnName("SecurityRoleGUID");
            this.Property(t => t.SecurityOptionGUID).HasColumnName("SecurityOptionGUID");

            // Relationships
            this.HasRequired(t => t.SecurityRole)
                .WithMany(t => t.SecurityRoleOptions)
                .HasForeignKey(d => d.SecurityRoleGUID);
            // Both key parts are also required foreign keys, one to SecurityRole and one to
            // SecurityOption, and each side lists these rows in its own SecurityRoleOptions
            // collection.
            this.HasRequired(t => t.SecurityOption)
                .WithMany(t => t.SecurityRoleOptions)
                .HasForeignKey(d => d.SecurityOptionGUID);

        }
    }
}
