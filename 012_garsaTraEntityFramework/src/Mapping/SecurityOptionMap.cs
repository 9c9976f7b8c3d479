/*
 * Maps SecurityOption to tb_SecurityOption, keyed on SecurityOptionGUID. It caps the Description
 * and Key lengths, names each column, and requires each option to belong to a
 * SecurityOptionUIGroup, whose SecurityOption collection lists its options.
 */
using System.Data.Common;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class SecurityOptionMap : EntityTypeConfiguration<SecurityOption>
    {
        public SecurityOptionMap()
        {
            // Primary Key
            HasKey(t => t.SecurityOptionGUID);

            // Properties
            Property(t => t.Description)
                .HasMaxLength(500);

            // Description and Key are capped but not marked required, so as strings they may be
            // stored as null.
            Property(t => t.Key)
                .HasMaxLength(100);

            // Table & Column Mappings
            ToTable("tb_SecurityOption");
            Property(t => t.SecurityOptionGUID).HasColumnName("SecurityOptionGUID");
            Property(t => t.SecurityOptionUIGroupGUID).HasColumnName("SecurityOptionUIGroupGUID");
            Property(t => t.Description).HasColumnName("Description");
            Property(t => t.Mask).HasColumnName("Mask");
            Property(t => t.Status).HasColumnName("Status");
            Property(t => t.Notes).HasColumnName("Notes");
            Property(t => t.Key).HasColumnName("Key");
            // ParentOptionGUID is mapped only as a column, with no relationship declared to a
            // parent option.
            Property(t => t.ParentOptionGUID).HasColumnName("ParentOptionGUID");
            Property(t => t.DisplayOrder).HasColumnName("DisplayOrder");

            // Relationships
            HasRequired(t => t.SecurityOptionUIGroup)
                .WithMany(t => t.SecurityOption)
                .HasForeignKey(d => d.SecurityOptionUIGroupGUID);
        }
    }
}
