/*
 * Maps GroupKind to tb_GroupKind, keyed by an application-assigned GroupKindID, with a required
 * Name of up to 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class GroupKindMap : EntityTypeConfiguration<GroupKind>
    {
        /// <summary>
        /// GroupMap links each Group's Kind column to this key. Because that link is optional, a
        /// Group need not have a GroupKind.
        /// </summary>
        public GroupKindMap()
        {
            // Primary Key
            this.HasKey(t => t.GroupKindID);

            // Properties
            this.Property(t => t.GroupKindID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_GroupKind");
            this.Property(t => t.GroupKindID).HasColumnName("GroupKindID");
            this.Property(t => t.Name).HasColumnName("Name");
        }
    }
}
