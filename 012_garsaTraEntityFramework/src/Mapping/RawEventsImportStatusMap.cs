/*
 * Maps RawEventsImportStatus to tb_RawEventsImportStatus, keyed on ImportStatus, with a required
 * Description of at most 50 characters.
 */
using System.Data.Common;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class RawEventsImportStatusMap : EntityTypeConfiguration<RawEventsImportStatus>
    {
        public RawEventsImportStatusMap()
        {
            // Primary Key
            HasKey(t => t.ImportStatus);

            // Properties
            Property(t => t.Description)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            ToTable("tb_RawEventsImportStatus");
            // ImportStatus is the key, so each status value can appear only once; inserting a
            // duplicate fails.
            Property(t => t.ImportStatus).HasColumnName("ImportStatus");
            Property(t => t.Description).HasColumnName("Description");
        }
    }
}
