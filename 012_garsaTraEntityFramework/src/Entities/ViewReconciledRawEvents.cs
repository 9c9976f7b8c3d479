/*
 * Flat raw-event row. It joins the event's touch date, type and sequence with the employee, cost
 * code and jobsite the event is tied to, plus the jobsite's coordinates and geofence radius and
 * the touch coordinates and distance.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewReconciledRawEvents
    {
        public DateTime? WorkDate { get; set; }
        /// <summary>
        /// The employee, cost code, jobsite and work date fields are all nullable, so an event can
        /// be present without any of them resolved.
        /// </summary>
        public Guid? EmployeeGUID { get; set; }
        public string EmployeeNameLastNameFirst { get; set; }
        public string EmployeeNameLastNameLast { get; set; }
        public string EmployeeNumber { get; set; }
        public Guid? CostCodeGUID { get; set; }
        public string CostCodeDescription { get; set; }
        public string CostCodeNumber { get; set; }
        public short? CostyCodeTypeID { get; set; }
        public Guid? JobsiteGUID { get; set; }
        public string JobsiteName { get; set; }
        public string JobsiteNumber { get; set; }
        public DateTime TouchDate { get; set; }
        public short RawEventsTypeID { get; set; }
        public DateTime CreatedDate { get; set; }
        public long Sequence { get; set; }
        /// <summary>
        /// HasOtherData is an int rather than a bool, and the extra payload itself arrives as the
        /// OtherData string.
        /// </summary>
        public int HasOtherData { get; set; }
        public decimal? JobsiteLatitude { get; set; }
        public decimal? JobsiteLongitude { get; set; }
        public decimal? JobsiteGEOFenceRadius { get; set; }
        public decimal? TouchLatitude { get; set; }
        public decimal? TouchLongitude { get; set; }
        public decimal? TouchDistance { get; set; }
        
        
        //Other Data
        public string OtherData { get; set; }
    }
}
