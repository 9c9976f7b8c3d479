/*
 * Maps RegEx to tb_RegEx, keyed on RegExGUID, with a required pattern of at most 500 characters
 * and a required Description that has no length cap set here.
 */
using System.Data.Common;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class RegExMap : EntityTypeConfiguration<RegEx>
    {
        public RegExMap()
        {
            // Primary Key
            HasKey(t => t.RegExGUID);

            // Properties
            Property(t => t.ValidationRegEx)
                .IsRequired()
                .HasMaxLength(500);

            Property(t => t.Description)
                .IsRequired();

            // Table & Column Mappings
            ToTable("tb_RegEx");
            Property(t => t.RegExGUID).HasColumnName("RegExGUID");
            // The ValidationRegEx property is stored in a column named RegEx, so SQL against the
            // table must use that name, not the property name.
            Property(t => t.ValidationRegEx).HasColumnName("RegEx");
            Property(t => t.Description).HasColumnName("Description");
        }
    }
}
