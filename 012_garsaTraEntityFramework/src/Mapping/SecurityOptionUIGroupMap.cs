/*
 * Maps SecurityOptionUIGroup to tb_SecurityOptionUIGroup, keyed on SecurityOptionUIGroupGUID, with
 * a required Description of up to 200 characters. SecurityOptionMap ties each option to one of
 * these groups through that key.
 */
using System.Data.Common;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class SecurityOptionUIGroupMap : EntityTypeConfiguration<SecurityOptionUIGroup>
    {
        public SecurityOptionUIGroupMap()
        {
            // Primary Key
            HasKey(t => t.SecurityOptionUIGroupGUID);

            // Properties
            Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(200);

            // Table & Column Mappings
            ToTable("tb_SecurityOptionUIGroup");
            Property(t => t.SecurityOptionUIGroupGUID).HasColumnName("SecurityOptionUIGroupGUID");
            Property(t => t.Description).HasColumnName("Description");
            // DisplayOrder and Notes get only column names here, with no length or required rules.
            Property(t => t.DisplayOrder).HasColumnName("DisplayOrder");
            Property(t => t.Notes).HasColumnName("Notes");
        }
    }
}
