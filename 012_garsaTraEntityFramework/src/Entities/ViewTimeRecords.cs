/*
 * Widest flat time record. Its employee, start and stop site, and start and stop activity each
 * come with names, numbers, costs and categories. It also has start and stop dates with type
 * descriptions, a separate set of grouped site and activity fields, an error code, regular and
 * overtime amounts, and policy and export flags.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewTimeRecords
    {
        //Record
        public Guid TimeRecordGUID { get; set; }
        public short TimeRecordTypeID { get; set; }
        public DateTime? WorkDate { get; set; }

        //Employee
        public Guid EmployeeGUID { get; set; }
        /// <summary>
        /// The employee name comes in two orders, first name first and last name first, so a caller
        /// can choose how to show it without rebuilding the text.
        /// </summary>
        public string EmployeeNameFirstNameFirst { get; set; }
        public string EmployeeNameLastNameFirst { get; set; }
        public string EmployeeNumber { get; set; }
        public decimal EmployeeCost { get; set; }
        public Guid EmployeeCategoryGUID { get; set; }
        public string EmployeeCategoryDescription { get; set; }

        //Start Site
        public Guid? StartSiteGUID { get; set; }
        public string StartSiteName { get; set; }
        public string StartSiteNumber { get; set; }
        /// <summary>
        /// Site and activity costs on both sides are nullable decimals, while EmployeeCost is
        /// always present.
        /// </summary>
        public decimal? StartSiteCost { get; set; }
        public Guid StartSiteCategoryGUID { get; set; }
        public string StartSiteCategoryDescription { get; set; }

        //Start Activity
        public Guid? StartActivityGUID { get; set; }
        public string StartActivityDescription { get; set; }
        public string StartActivityNumber { get; set; }
        /// <summary>
        /// Activity colours are nullable ints on both the start and stop sides.
        /// </summary>
        public int? StartActivityColor { get; set; }
        public decimal? StartActivityCost { get; set; }
        public Guid StartActivityCategoryGUID { get; set; }
        public string StartActivityCategoryDescription { get; set; }

        //Start Date
        public DateTime? StartClockDate { get; set; }
        public DateTime? StartDate { get; set; }
        public short? StartDateTypeID { get; set; }
        /// <summary>
        /// The start and stop date types each come both as a short ID and as a description string.
        /// </summary>
        public string StartDateTypeDescription { get; set; }

        //Stop Site
        public Guid? StopSiteGUID { get; set; }
        public string StopSiteName { get; set; }
        public string StopSiteNumber { get; set; }
        public decimal? StopSiteCost { get; set; }
        public Guid StopSiteCategoryGUID { get; set; }
        public string StopSiteCategoryDescription { get; set; }

        //Stop Activity
        public Guid? StopActivityGUID { get; set; }
        public string StopActivityDescription { get; set; }
        public string StopActivityNumber { get; set; }
        public int? StopActivityColor { get; set; }
        public decimal? StopActivityCost { get; set; }
        public Guid StopActivityCategoryGUID { get; set; }
        public string StopActivityCategoryDescription { get; set; }

        //Stop Date
        public DateTime? StopClockDate { get; set; }
        public DateTime? StopDate { get; set; }
        public short? StopDateTypeID { get; set; }
        public string StopDateTypeDescription { get; set; }

        //Details
        public string Comments { get; set; }
        /// <summary>
        /// Reconciled is a 64-bit number, not a flag, and OrderDate and TimeSpan may be null.
        /// </summary>
        public long Reconciled { get; set; }
        public short Status { get; set; }
        public DateTime? OrderDate { get; set; }
        public int? TimeSpan { get; set; }
        public short TimeSpanMultiplier { get; set; }

        //Grouped
        public string SiteName { get; set; }
        /// <summary>
        /// The grouped site and activity fields stand apart from the start and stop pairs. They
        /// carry their own GUID, cost and category, and give the category text in SiteCategory and
        /// ActivityCategory rather than in a field named Description.
        /// </summary>
        public string SiteNumber { get; set; }
        /// <summary>
        /// FullSiteName is a separate string that sits beside SiteName and SiteNumber.
        /// </summary>
        public string FullSiteName { get; set; }
        public Guid? SiteGUID { get; set; }
        public decimal? SiteCost { get; set; }
        public Guid? SiteCategoryGUID { get; set; }
        public string SiteCategory { get; set; }

        //Activity
        public string ActivityDescription { get; set; }
        public string ActivityNumber { get; set; }
        public int? ActivityColor { get; set; }
        /// <summary>
        /// Only the grouped activity carries an ActivityTypeID; the start and stop activities do
        /// not.
        /// </summary>
        public short? ActivityTypeID { get; set; }
        public Guid? ActivityGUID { get; set; }
        public decimal? ActivityCost { get; set; }
        public Guid? ActivityCategoryGUID { get; set; }
        public string ActivityCategory { get; set; }

        public int? Error { get; set; }

        /// <summary>
        /// Regular, OT1 and OT2 are nullable decimals, so a record may have no amounts filled in.
        /// </summary>
        public decimal? Regular { get; set; }
        public decimal? OT1 { get; set; }
        public decimal? OT2 { get; set; }

        //Policy
        public long PolicyStatus { get; set; }
        /// <summary>
        /// Exported is a plain bool, while PolicyStatus above is a 64-bit value.
        /// </summary>
        public bool Exported { get; set; }
    }
}
