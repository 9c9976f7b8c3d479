/*
 * Maps DataTypeItemValue onto the DataTypeItemValues table. Each row holds a Value and a ValueGUID
 * for one DataTypeItem and one DataTypeField.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;
namespace garsaTra.EntityFramework.Mapping
{
	public class DataTypeItemValueMap : EntityTypeConfiguration<DataTypeItemValue>
	{
		/// <summary>
		/// The key lists DataTypeItemGUID before DataTypeFieldGUID, so Find takes (itemGuid,
		/// fieldGuid) in that order, and one item holds at most one value per field.
		/// </summary>
		public DataTypeItemValueMap()
		{
			// Primary Key
			this.HasKey(t => new { t.DataTypeItemGUID, t.DataTypeFieldGUID });

			// Table & Column Mappings
			this.ToTable("DataTypeItemValues");
			this.Property(t => t.DataTypeItemGUID).HasColumnName("DataTypeItemGUID");
			this.Property(t => t.DataTypeFieldGUID).HasColumnName("DataTypeFieldGUID");
			this.Property(t => t.Value).HasColumnName("Value");
			this.Property(t => t.ValueGUID).HasColumnName("ValueGUID");

			// Relationships
			this.HasRequired(t => t.DataTypeField)
				.WithMany(t => t.DataTypeItemValues)
				.HasForeignKey(d => d.DataTypeFieldGUID);
			// Both links are required, so a value row cannot be saved unless its item and its
			// field both exist.
			this.HasRequired(t => t.DataTypeItem)
				.WithMany(t => t.DataTypeItemValues)
				.HasForeignKey(d => d.DataTypeItemGUID);

		}
	}
}
