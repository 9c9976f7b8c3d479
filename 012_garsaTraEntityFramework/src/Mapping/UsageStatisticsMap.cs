/*
 * Maps UsageStatistics to tb_UsageStatistics with one row per Type and ID; both are required
 * strings of at most 50 characters and together form the key. The same ID under two Types
 * therefore gives two separate rows, each with its own Count, CreatedDate and LastAccessed.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class UsageStatisticsMap : EntityTypeConfiguration<UsageStatistics>
    {
        public UsageStatisticsMap()
        {
            // Primary Key
            this.HasKey(t => new { t.Type, t.ID });

            // Properties
            this.Property(t => t.Type)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.ID)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tb_UsageStatistics");
            this.Property(t => t.Type).HasColumnName("Type");
            this.Property(t => t.ID).HasColumnName("ID");
            this.Property(t => t.Count).HasColumnName("Count");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.LastAccessed).HasColumnName("LastAccessed");
        }
    }
}
