/*
 * Maps ConduitEmployee onto tb_ConduitEmployee, keyed by ConduitID limited to 100 characters
 * rather than by a GUID, with a required Name and an optional SessionGroupID.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class ConduitEmployeeMap : EntityTypeConfiguration<ConduitEmployee>
    {
        public ConduitEmployeeMap()
        {
            // Primary Key
            this.HasKey(t => t.ConduitID);

            // Properties
            this.Property(t => t.ConduitID)
                .IsRequired()
                .HasMaxLength(100);

            // SessionGroupID has a length limit but no IsRequired, so it may be left null.
            this.Property(t => t.SessionGroupID)
                .HasMaxLength(50);

            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(250);

            // Table & Column Mappings
            this.ToTable("tb_ConduitEmployee");
            this.Property(t => t.ConduitID).HasColumnName("ConduitID");
            this.Property(t => t.SessionGroupID).HasColumnName("SessionGroupID");
            this.Property(t => t.Name).HasColumnName("Name");
        }
    }
}
