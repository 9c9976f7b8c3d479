/*
 * Maps the TimeRecord entity onto the tb_TimeRecord table with the Entity Framework 6 Fluent API.
 * The constructor sets the key, column sizes and decimal precision, and marks four columns as
 * filled by the database. It also names every column and wires the foreign keys to the related
 * entities. Nothing here runs at query time: the settings take effect when the model containing
 * this configuration is built, and from then on they shape the SQL that Entity Framework generates
 * for reads and writes.
 */
using garsaTra.EntityFramework.Entities;
using System;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class TimeRecordMap : EntityTypeConfiguration<TimeRecord>
    {
        /// <summary>
        /// TimeRecordGuid is the only key column, so Entity Framework identifies each tracked
        /// record by that value alone; two instances with the same Guid cannot be tracked in one
        /// context.
        /// </summary>
        public TimeRecordMap()
        {
            // Primary Key
            this.HasKey(t => t.TimeRecordGuid);

            // Properties
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            // Only the two device-name columns get a length limit of 255 characters; other strings
            // such as Comments keep the convention default.
            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            // Regular, Ot1 and Ot2 are decimals with 9 digits in total and 3 after the point, so
            // the largest value is 999999.999 and 7.5 is stored as 7.500.
            this.Property(t => t.Regular)
                .HasPrecision(9, 3);

            this.Property(t => t.Ot1)
                .HasPrecision(9, 3);

            this.Property(t => t.Ot2)
                .HasPrecision(9, 3);

            // Computed means the database produces the value: Entity Framework leaves it out of
            // INSERT and UPDATE statements and reads it back after SaveChanges, so a value
            // assigned in code is not saved.
            this.Property(t => t.OrderDate)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Computed);

            this.Property(t => t.TimeSpan)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Computed);

            this.Property(t => t.ActivityGuid)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Computed);

            // ActivityGuid and SiteGuid are database-computed and take part in no relationship
            // below, unlike the start and stop activity and site Guids, which Entity Framework
            // writes as ordinary foreign keys.
            this.Property(t => t.SiteGuid)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Computed);

            // Table & Column Mappings
            this.ToTable("tb_TimeRecord");
            // Column names must match the table exactly; most differ from the property only in
            // letter case, such as Guid to GUID and Id to ID.
            this.Property(t => t.TimeRecordGuid).HasColumnName("TimeRecordGUID");
            this.Property(t => t.TimeRecordTypeId).HasColumnName("TimeRecordTypeID");
            this.Property(t => t.WorkDate).HasColumnName("WorkDate");
            this.Property(t => t.EmployeeGuid).HasColumnName("EmployeeGUID");
            this.Property(t => t.StartSiteGuid).HasColumnName("StartSiteGUID");
            this.Property(t => t.StartActivityGuid).HasColumnName("StartActivityGUID");
            this.Property(t => t.StartClockDate).HasColumnName("StartClockDate");
            this.Property(t => t.StartDate).HasColumnName("StartDate");
            this.Property(t => t.StartDateTypeId).HasColumnName("StartDateTypeID");
            this.Property(t => t.StopSiteGuid).HasColumnName("StopSiteGUID");
            this.Property(t => t.StopActivityGuid).HasColumnName("StopActivityGUID");
            this.Property(t => t.StopClockDate).HasColumnName("StopClockDate");
            this.Property(t => t.StopDate).HasColumnName("StopDate");
            this.Property(t => t.StopDateTypeId).HasColumnName("StopDateTypeID");
            this.Property(t => t.Comments).HasColumnName("Comments");
            this.Property(t => t.Reconciled).HasColumnName("Reconciled");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.OrderDate).HasColumnName("OrderDate");
            this.Property(t => t.TimeSpan).HasColumnName("TimeSpan");
            this.Property(t => t.TimeSpanMultiplier).HasColumnName("TimeSpanMultiplier");
            this.Property(t => t.Regular).HasColumnName("Regular");
            this.Property(t => t.Ot1).HasColumnName("OT1");
            this.Property(t => t.Ot2).HasColumnName("OT2");
            this.Property(t => t.PolicyStatus).HasColumnName("PolicyStatus");
            this.Property(t => t.Exported).HasColumnName("Exported");
            this.Property(t => t.TransferSessionGuid).HasColumnName("TransferSessionGUID");
            this.Property(t => t.ActivityGuid).HasColumnName("ActivityGUID");
            this.Property(t => t.SiteGuid).HasColumnName("SiteGUID");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGuid).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeId).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGuid).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeId).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
            // These four columns keep the Guid spelling of their property names, unlike the GUID
            // columns above.
            this.Property(t => t.ShiftGuid).HasColumnName("ShiftGuid");
            this.Property(t => t.PayCodeGuid).HasColumnName("PayCodeGuid");
            this.Property(t => t.ShiftGuidManuallyChanged).HasColumnName("ShiftGuidManuallyChanged");
            this.Property(t => t.PayCodeGuidManuallyChanged).HasColumnName("PayCodeGuidManuallyChanged");

            // Relationships
            this.HasOptional(t => t.StopActivity)
                .WithMany(t => t.TimeRecordStopActivity)
                .HasForeignKey(d => d.StopActivityGuid);
            // HasOptional makes the foreign key nullable: a record with no start activity has a
            // null StartActivityGuid and a null StartActivity navigation, and it still saves.
            this.HasOptional(t => t.StartActivity)
                .WithMany(t => t.TimeRecordStartActivity)
                .HasForeignKey(d => d.StartActivityGuid);
            this.HasOptional(t => t.EmailerSessionHistory)
                .WithMany(t => t.TimeRecord)
                .HasForeignKey(d => d.TransferSessionGuid);
            // HasRequired makes EmployeeGuid mandatory, so each time record must reference an
            // existing employee and appears in that employee's TimeRecord collection.
            this.HasRequired(t => t.Employee)
                .WithMany(t => t.TimeRecord)
                .HasForeignKey(d => d.EmployeeGuid);
            // Start and stop sites pair with two separate collections on the other side,
            // TimeRecord and TimeRecord1, so the two foreign keys stay distinct relationships
            // instead of being merged into one.
            this.HasOptional(t => t.StartSite)
                .WithMany(t => t.TimeRecord)
                .HasForeignKey(d => d.StartSiteGuid);
            this.HasOptional(t => t.StopSite)
                .WithMany(t => t.TimeRecord1)
                .HasForeignKey(d => d.StopSiteGuid);
            this.HasOptional(t => t.TimeRecordStartDateType)
                .WithMany(t => t.TimeRecordStartDate)
                .HasForeignKey(d => d.StartDateTypeId);
            this.HasOptional(t => t.TimeRecordStopDateType)
                .WithMany(t => t.TimeRecordStopDate)
                .HasForeignKey(d => d.StopDateTypeId);
            // Every record must have a type; TimeRecordTypeId cannot be null.
            this.HasRequired(t => t.TimeRecordType)
                .WithMany(t => t.TimeRecord)
                .HasForeignKey(d => d.TimeRecordTypeId);
            this.HasOptional(t => t.Shift)
                .WithMany(t => t.TimeRecords)
                .HasForeignKey(d => d.ShiftGuid);
            this.HasOptional(t => t.PayCode)
                .WithMany(t => t.TimeRecords)
                .HasForeignKey(d => d.PayCodeGuid);
        }
    }
}
