/*
 * Maps the StoryBoard entity onto the StoryBoards table, with a GUID key and a required Name of at
 * most 50 characters.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;
namespace garsaTra.EntityFramework.Mapping
{
	public class StoryBoardMap : EntityTypeConfiguration<StoryBoard>
	{
		public StoryBoardMap()
		{
			this.HasKey(t => t.StoryBoardGUID);
			this.Property(t => t.Name).IsRequired().HasMaxLength(50);
			// Table & Column Mappings
			this.ToTable("StoryBoards");

			this.Property(t => t.StoryBoardGUID).HasColumnName("StoryBoardGUID");
			this.Property(t => t.Name).HasColumnName("Name");
		}
	}
}
