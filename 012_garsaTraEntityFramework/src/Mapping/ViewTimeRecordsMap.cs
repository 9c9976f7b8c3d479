/*
 * Configures how Entity Framework 6 Code First maps the ViewTimeRecords entity onto the
 * vw_TimeRecords database object. All setup happens in the constructor through the fluent API:
 * first a fifteen-property composite key, then string length limits and one required flag, then
 * one column name per mapped property. Entity Framework reads these rules when it builds the
 * context's model, so they must agree with the columns the view actually exposes.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    /// <summary>
    /// Deriving from EntityTypeConfiguration&lt;ViewTimeRecords&gt; means the class holds no state
    /// of its own; each fluent call in the constructor records its rule on the base configuration.
    /// </summary>
    public class ViewTimeRecordsMap : EntityTypeConfiguration<ViewTimeRecords>
    {
        /// <summary>
        /// The key lists fifteen properties rather than TimeRecordGUID alone. Entity Framework
        /// treats every key property as non-nullable and uses the combined values for identity
        /// resolution. Two rows from the view that agree on all fifteen values therefore
        /// materialize as one tracked instance within a context, and removing a property from the
        /// key changes which rows are merged.
        /// </summary>
        public ViewTimeRecordsMap()
        {
            // Primary Key
            this.HasKey(t => new { t.TimeRecordGUID, t.TimeRecordTypeID, t.EmployeeGUID, t.EmployeeNumber, t.EmployeeCost, t.EmployeeCategoryGUID, t.StartSiteCategoryGUID, t.StartActivityCategoryGUID, t.StopSiteCategoryGUID, t.StopActivityCategoryGUID, t.Reconciled, t.Status, t.TimeSpanMultiplier, t.PolicyStatus, t.Exported });

            // Properties
            this.Property(t => t.EmployeeNameFirstNameFirst)
                .HasMaxLength(200);

            // Both name orderings share the 200-character limit, so a value of 201 characters on
            // either property fails validation on save while the other stays unaffected.
            this.Property(t => t.EmployeeNameLastNameFirst)
                .HasMaxLength(200);

            // EmployeeNumber is both required and capped at 50 characters. With default validation
            // settings, SaveChanges rejects a null value or, for example, a 51-character number
            // before any SQL is sent.
            this.Property(t => t.EmployeeNumber)
                .IsRequired()
                .HasMaxLength(50);

            // DatabaseGeneratedOption.None tells Entity Framework that the database does not
            // produce EmployeeCost. The value held on the entity is sent as it is instead of being
            // read back after a command.
            this.Property(t => t.EmployeeCost)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.EmployeeCategoryDescription)
                .HasMaxLength(50);

            // Site names allow 150 characters and activity descriptions 100, while numbers,
            // category descriptions and date type descriptions stay at 50. These limits only feed
            // validation and generated column sizes; they do not trim data read from the view.
            this.Property(t => t.StartSiteName)
                .HasMaxLength(150);

            this.Property(t => t.StartSiteNumber)
                .HasMaxLength(50);

            this.Property(t => t.StartSiteCategoryDescription)
                .HasMaxLength(50);

            this.Property(t => t.StartActivityDescription)
                .HasMaxLength(100);

            this.Property(t => t.StartActivityNumber)
                .HasMaxLength(50);

            this.Property(t => t.StartActivityCategoryDescription)
                .HasMaxLength(50);

            this.Property(t => t.StartDateTypeDescription)
                .HasMaxLength(50);

            this.Property(t => t.StopSiteName)
                .HasMaxLength(150);

            this.Property(t => t.StopSiteNumber)
                .HasMaxLength(50);

            this.Property(t => t.StopSiteCategoryDescription)
                .HasMaxLength(50);

            this.Property(t => t.StopActivityDescription)
                .HasMaxLength(100);

            this.Property(t => t.StopActivityNumber)
                .HasMaxLength(50);

            this.Property(t => t.StopActivityCategoryDescription)
                .HasMaxLength(50);

            this.Property(t => t.StopDateTypeDescription)
                .HasMaxLength(50);

            this.Property(t => t.SiteName)
                .HasMaxLength(150);

            this.Property(t => t.SiteNumber)
                .HasMaxLength(50);

            // FullSiteName has its own limit of 203 instead of the 150 used for the other site
            // names. Validation compares against this number, so a longer value set on the entity
            // is rejected on save.
            this.Property(t => t.FullSiteName)
                .HasMaxLength(203);

            this.Property(t => t.SiteCategory)
                .HasMaxLength(50);

            this.Property(t => t.ActivityDescription)
                .HasMaxLength(100);

            this.Property(t => t.ActivityNumber)
                .HasMaxLength(50);

            this.Property(t => t.ActivityCategory)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("vw_TimeRecords");
            // ToTable points the mapping at the view by name, so queries select from
            // vw_TimeRecords. Each property is then bound to a column of the same name. Renaming a
            // C# property keeps working only while its HasColumnName string still matches the
            // view's column.
            this.Property(t => t.TimeRecordGUID).HasColumnName("TimeRecordGUID");
            this.Property(t => t.TimeRecordTypeID).HasColumnName("TimeRecordTypeID");
            this.Property(t => t.WorkDate).HasColumnName("WorkDate");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.EmployeeNameFirstNameFirst).HasColumnName("EmployeeNameFirstNameFirst");
            this.Property(t => t.EmployeeNameLastNameFirst).HasColumnName("EmployeeNameLastNameFirst");
            this.Property(t => t.EmployeeNumber).HasColumnName("EmployeeNumber");
            this.Property(t => t.EmployeeCost).HasColumnName("EmployeeCost");
            this.Property(t => t.EmployeeCategoryGUID).HasColumnName("EmployeeCategoryGUID");
            this.Property(t => t.EmployeeCategoryDescription).HasColumnName("EmployeeCategoryDescription");
            this.Property(t => t.StartSiteGUID).HasColumnName("StartSiteGUID");
            this.Property(t => t.StartSiteName).HasColumnName("StartSiteName");
            this.Property(t => t.StartSiteNumber).HasColumnName("StartSiteNumber");
            this.Property(t => t.StartSiteCost).HasColumnName("StartSiteCost");
            this.Property(t => t.StartSiteCategoryGUID).HasColumnName("StartSiteCategoryGUID");
            this.Property(t => t.StartSiteCategoryDescription).HasColumnName("StartSiteCategoryDescription");
            this.Property(t => t.StartActivityGUID).HasColumnName("StartActivityGUID");
            this.Property(t => t.StartActivityDescription).HasColumnName("StartActivityDescription");
            this.Property(t => t.StartActivityNumber).HasColumnName("StartActivityNumber");
            this.Property(t => t.StartActivityColor).HasColumnName("StartActivityColor");
            this.Property(t => t.StartActivityCost).HasColumnName("StartActivityCost");
            this.Property(t => t.StartActivityCategoryGUID).HasColumnName("StartActivityCategoryGUID");
            this.Property(t => t.StartActivityCategoryDescription).HasColumnName("StartActivityCategoryDescription");
            // The clock date and the plain date are mapped as separate properties for both the
            // start and the stop side, so the entity carries each value the view returns for
            // either end of a record.
            this.Property(t => t.StartClockDate).HasColumnName("StartClockDate");
            this.Property(t => t.StartDate).HasColumnName("StartDate");
            this.Property(t => t.StartDateTypeID).HasColumnName("StartDateTypeID");
            this.Property(t => t.StartDateTypeDescription).HasColumnName("StartDateTypeDescription");
            this.Property(t => t.StopSiteGUID).HasColumnName("StopSiteGUID");
            this.Property(t => t.StopSiteName).HasColumnName("StopSiteName");
            this.Property(t => t.StopSiteNumber).HasColumnName("StopSiteNumber");
            this.Property(t => t.StopSiteCost).HasColumnName("StopSiteCost");
            this.Property(t => t.StopSiteCategoryGUID).HasColumnName("StopSiteCategoryGUID");
            this.Property(t => t.StopSiteCategoryDescription).HasColumnName("StopSiteCategoryDescription");
            this.Property(t => t.StopActivityGUID).HasColumnName("StopActivityGUID");
            this.Property(t => t.StopActivityDescription).HasColumnName("StopActivityDescription");
            this.Property(t => t.StopActivityNumber).HasColumnName("StopActivityNumber");
            this.Property(t => t.StopActivityColor).HasColumnName("StopActivityColor");
            this.Property(t => t.StopActivityCost).HasColumnName("StopActivityCost");
            this.Property(t => t.StopActivityCategoryGUID).HasColumnName("StopActivityCategoryGUID");
            this.Property(t => t.StopActivityCategoryDescription).HasColumnName("StopActivityCategoryDescription");
            this.Property(t => t.StopClockDate).HasColumnName("StopClockDate");
            this.Property(t => t.StopDate).HasColumnName("StopDate");
            this.Property(t => t.StopDateTypeID).HasColumnName("StopDateTypeID");
            this.Property(t => t.StopDateTypeDescription).HasColumnName("StopDateTypeDescription");
            // Comments has no length limit configured above, so validation applies no length check
            // to it.
            this.Property(t => t.Comments).HasColumnName("Comments");
            this.Property(t => t.Reconciled).HasColumnName("Reconciled");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.OrderDate).HasColumnName("OrderDate");
            this.Property(t => t.TimeSpan).HasColumnName("TimeSpan");
            // TimeSpanMultiplier is a key member while TimeSpan is not. Records that differ only
            // in TimeSpan therefore resolve to the same identity within a context.
            this.Property(t => t.TimeSpanMultiplier).HasColumnName("TimeSpanMultiplier");
            this.Property(t => t.SiteName).HasColumnName("SiteName");
            this.Property(t => t.SiteNumber).HasColumnName("SiteNumber");
            this.Property(t => t.FullSiteName).HasColumnName("FullSiteName");
            this.Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            this.Property(t => t.SiteCost).HasColumnName("SiteCost");
            this.Property(t => t.SiteCategoryGUID).HasColumnName("SiteCategoryGUID");
            this.Property(t => t.SiteCategory).HasColumnName("SiteCategory");
            this.Property(t => t.ActivityDescription).HasColumnName("ActivityDescription");
            this.Property(t => t.ActivityNumber).HasColumnName("ActivityNumber");
            this.Property(t => t.ActivityColor).HasColumnName("ActivityColor");
            this.Property(t => t.ActivityTypeID).HasColumnName("ActivityTypeID");
            this.Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            this.Property(t => t.ActivityCost).HasColumnName("ActivityCost");
            this.Property(t => t.ActivityCategoryGUID).HasColumnName("ActivityCategoryGUID");
            this.Property(t => t.ActivityCategory).HasColumnName("ActivityCategory");
            // Error, Regular, OT1 and OT2 get no type, length or required rule here. Entity
            // Framework derives their column types and nullability from the entity's property
            // types by convention.
            this.Property(t => t.Error).HasColumnName("Error");
            this.Property(t => t.Regular).HasColumnName("Regular");
            this.Property(t => t.OT1).HasColumnName("OT1");
            this.Property(t => t.OT2).HasColumnName("OT2");
            // PolicyStatus and Exported are both key members. A changed value in either one
            // between queries yields a separate tracked entity rather than an update to the
            // existing one.
            this.Property(t => t.PolicyStatus).HasColumnName("PolicyStatus");
            this.Property(t => t.Exported).HasColumnName("Exported");
        }
    }
}
