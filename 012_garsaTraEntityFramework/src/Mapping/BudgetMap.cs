/*
 * Configures how Entity Framework 6 maps the Budget entity to the Budget table. The constructor
 * sets BudgetGUID as the key, adds required and length limits on the text columns, sets decimal
 * precision, names each column explicitly and declares a required many-to-one link to Site. Every
 * call adds to the same configuration object, and the settings take effect when the model is built
 * from it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class BudgetMap : EntityTypeConfiguration<Budget>
    {
        public BudgetMap()
        {
            // Primary Key
            this.HasKey(t => t.BudgetGUID);

            // Properties
            this.Property(t => t.Name)
	            .IsRequired()
	            .HasMaxLength(50);

            // Description is not marked IsRequired, so it may be null; only its limit of 500
            // characters applies.
            this.Property(t => t.Description)
	            .HasMaxLength(500);

            this.Property(t => t.CreatedDeviceName)
	            .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
	            .HasMaxLength(255);

			// Precision 12 with scale 2 allows 12 digits in total, 2 of them after the point. For
			// example, 1234567890.12 fits, but a value with an 11-digit whole part does not.
			this.Property(t => t.EstimatedPercentComplete)
                .HasPrecision(12, 2);

            // Table & Column Mappings
            this.ToTable("Budget");
            this.Property(t => t.BudgetGUID).HasColumnName("BudgetGUID");
            // SiteGUID is also the foreign key of the required Site relationship configured below,
            // so every Budget must point at a Site, and Site.Budgets collects the budgets that
            // share that value.
            this.Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.StartDate).HasColumnName("StartDate");
            this.Property(t => t.EndDate).HasColumnName("EndDate");
            this.Property(t => t.EstimatedPercentComplete).HasColumnName("EstimatedPercentComplete");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");

            // Relationships
            this.HasRequired(t => t.Site)
                .WithMany(t => t.Budgets)
                .HasForeignKey(d => d.SiteGUID);
        }
    }
}
