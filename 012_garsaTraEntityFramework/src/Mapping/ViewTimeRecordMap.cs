/*
 * Configures, with the Entity Framework fluent API, how the ViewTimeRecord entity is read from the
 * database view vw_TimeRecord. The constructor sets a nine-property composite key, limits the two
 * device-name strings to 255 characters and binds each property to a column of the same name. The
 * key members and column names here must stay in step with the columns the view actually returns.
 */
namespace garsaTra.EntityFramework.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using garsaTra.EntityFramework.Entities;

    public class ViewTimeRecordMap : EntityTypeConfiguration<ViewTimeRecord>
    {
        /// <summary>
        /// All mapping is declared in this constructor. Entity Framework needs a key for every
        /// entity, and the view supplies none, so nine properties together serve as the key. Within
        /// a context, view rows that agree on all nine values resolve to the same tracked object.
        /// </summary>
        public ViewTimeRecordMap()
        {
            // Primary Key
            this.HasKey(t => new { t.TimeRecordGUID, t.TimeRecordTypeID, t.EmployeeGUID, t.Reconciled, t.Status, t.TimeSpanMultiplier, t.PolicyStatus, t.Exported, t.CreatedDate });

            // The 255-character limit becomes part of the model metadata, and Entity Framework
            // validation checks it before saving.
            this.Property(t => t.CreatedDeviceName).HasMaxLength(255);
            this.Property(t => t.ModifiedDeviceName).HasMaxLength(255);

            // Table & Column Mappings
            this.ToTable("vw_TimeRecord");
            
            // Each column name equals its property name, as the default convention would produce,
            // but stating it keeps the mapping fixed if a property is renamed.
            this.Property(t => t.TimeRecordGUID).HasColumnName("TimeRecordGUID");
            this.Property(t => t.TimeRecordTypeID).HasColumnName("TimeRecordTypeID");
            this.Property(t => t.WorkDate).HasColumnName("WorkDate");
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.StartSiteGUID).HasColumnName("StartSiteGUID");
            this.Property(t => t.StartActivityGUID).HasColumnName("StartActivityGUID");
            this.Property(t => t.StartClockDate).HasColumnName("StartClockDate");
            this.Property(t => t.StartDate).HasColumnName("StartDate");
            this.Property(t => t.StartDateTypeID).HasColumnName("StartDateTypeID");
            this.Property(t => t.StopSiteGUID).HasColumnName("StopSiteGUID");
            this.Property(t => t.StopActivityGUID).HasColumnName("StopActivityGUID");
            this.Property(t => t.StopClockDate).HasColumnName("StopClockDate");
            this.Property(t => t.StopDate).HasColumnName("StopDate");
            this.Property(t => t.StopDateTypeID).HasColumnName("StopDateTypeID");
            this.Property(t => t.Comments).HasColumnName("Comments");
            // Reconciled, Status, TimeSpanMultiplier, PolicyStatus and Exported are also key
            // members, so a change in what the view returns for them changes a row's identity.
            this.Property(t => t.Reconciled).HasColumnName("Reconciled");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.OrderDate).HasColumnName("OrderDate");
            this.Property(t => t.TimeSpan).HasColumnName("TimeSpan");
            this.Property(t => t.TimeSpanMultiplier).HasColumnName("TimeSpanMultiplier");
            this.Property(t => t.Regular).HasColumnName("Regular");
            this.Property(t => t.OT1).HasColumnName("OT1");
            this.Property(t => t.OT2).HasColumnName("OT2");
            this.Property(t => t.PolicyStatus).HasColumnName("PolicyStatus");
            this.Property(t => t.Exported).HasColumnName("Exported");
            this.Property(t => t.TransferSessionGUID).HasColumnName("TransferSessionGUID");
            this.Property(t => t.ActivityGUID).HasColumnName("ActivityGUID");
            this.Property(t => t.SiteGUID).HasColumnName("SiteGUID");
            // CreatedDate is the last of the nine key members; none of the Created and Modified
            // audit columns after it are part of the key.
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
        }
    }
}
