/*
 * Flat time record for one employee with a start side and a stop side. Each side has its own site,
 * activity, clock date, date and date type. Alongside these are comments, reconciliation, status
 * and policy values, regular and overtime amounts, export and transfer details, and created and
 * modified audit fields.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewTimeRecord
    {
        public Guid TimeRecordGUID { get; set; }
        public short TimeRecordTypeID { get; set; }
        public DateTime? WorkDate { get; set; }

        public Guid EmployeeGUID { get; set; }

        /// <summary>
        /// Every start and stop field is nullable, so a record can hold only one side or neither.
        /// </summary>
        public Guid? StartSiteGUID { get; set; }
        public Guid? StartActivityGUID { get; set; }
        public DateTime? StartClockDate { get; set; }
        public DateTime? StartDate { get; set; }
        public short? StartDateTypeID { get; set; }

        public Guid? StopSiteGUID { get; set; }
        public Guid? StopActivityGUID { get; set; }
        public DateTime? StopClockDate { get; set; }
        public DateTime? StopDate { get; set; }
        public short? StopDateTypeID { get; set; }

        public string Comments { get; set; }
        public long Reconciled { get; set; }
        public short Status { get; set; }
        public DateTime? OrderDate { get; set; }
        /// <summary>
        /// TimeSpan is a nullable int, but TimeSpanMultiplier is a short that is always present.
        /// </summary>
        public int? TimeSpan { get; set; }
        public short TimeSpanMultiplier { get; set; }

        //Data
        public decimal? Regular { get; set; }
        public decimal? OT1 { get; set; }
        public decimal? OT2 { get; set; }

        //Policy
        public long PolicyStatus { get; set; }
        public bool Exported { get; set; }
        public Guid? TransferSessionGUID { get; set; }


        /// <summary>
        /// ActivityGUID and SiteGUID are separate from the start and stop pairs, and either may be
        /// null.
        /// </summary>
        public Guid? ActivityGUID { get; set; }
        public Guid? SiteGUID { get; set; }



        public DateTime CreatedDate { get; set; }
        public Guid? CreatedByGUID { get; set; }
        public short? CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public Guid? ModifiedByGUID { get; set; }
        public short? ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
    }
}
