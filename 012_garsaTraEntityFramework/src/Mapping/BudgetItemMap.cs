/*
 * Maps budget line items, each of which must belong to a budget. An item may point to a material,
 * an activity, both or neither, because those two foreign keys are optional. Audit columns record
 * who created and modified the item and from which device.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
	public class BudgetItemMap : EntityTypeConfiguration<BudgetItem>
	{
		public BudgetItemMap()
		{
			// Primary Key
			HasKey(t => t.BudgetItemGUID);

			// Properties
			Property(t => t.CreatedDeviceName).HasMaxLength(255);
			// Precision 12 with scale 2 stores the percentage to two decimals, for example 37.25,
			// with up to 10 whole digits.
			Property(t => t.EstimatedPercentComplete).HasPrecision(12, 2);

			// Table & Column Mappings
			ToTable("BudgetItem");
			Property(t => t.BudgetItemGUID).HasColumnName("BudgetItemGUID");
			Property(t => t.BudgetGUID).HasColumnName("BudgetGUID");
			Property(t => t.MaterialGUID).HasColumnName("MaterialGUID");
			Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
			Property(t => t.Quantity).HasColumnName("Quantity");
			Property(t => t.Cost).HasColumnName("Cost");
			Property(t => t.EstimatedPercentComplete).HasColumnName("EstimatedPercentComplete");
			Property(t => t.CreatedDate).HasColumnName("CreatedDate");
			Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
			Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
			Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
			Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
			Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
			Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
			Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");

			// Relationships
			HasRequired(t => t.Budget)
				.WithMany(t => t.BudgetItems)
				.HasForeignKey(d => d.BudgetGUID);
			// HasOptional lets MaterialGUID and ActivityGUID hold null when the item has no
			// material or activity.
			HasOptional(t => t.Material)
				.WithMany(t => t.BudgetItems)
				.HasForeignKey(d => d.MaterialGUID);
			HasOptional(t => t.Activity)
				.WithMany(t => t.BudgetItems)
				.HasForeignKey(d => d.ActivityGUID);

		}
	}
}
