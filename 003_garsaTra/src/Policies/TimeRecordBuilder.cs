/*
 * Builds new adjustment time records from an existing record and an amount of hours. Each factory
 * gives the record a new Guid and a fixed type id, comment and PolicyStatus, and copies the
 * employee, work date, sites, activity and shift from the source record. It then sets the hours
 * and start and stop times for its kind of adjustment. Overtime rounding ends at the source's stop
 * time, a callout begins there, and a shift variance takes both times from the given values.
 */
using System;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.Policies
{
	using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
	public class TimeRecordBuilder
	{
		/// <summary>
		/// Which of the two rounding ids a record gets depends on addingTime in
		/// NewOvertimeRoundingTimeRecord.
		/// </summary>
		private const short 	RoundDownTimeRecordTypeId 	= 7;
		private const short 	RoundUpTimeRecordTypeId 	= 8;
		private const short 	CalloutAdjustmentRecordTypeId 	= 9;
		private const string 	OvertimeRoundingTimeRecordComment 	= "Daily Overtime rounding generated record";
		private const string 	CalloutTimeRecordComment = "Callout generated record";
		private const string 	ShiftVarianceAdjustmentTimeRecordComment 	= "Shift Variance Adjustment generated record";

		/// <summary>
		/// Regular is forced to 0 and only the overtime hours are copied; TimeSpanMultiplier is 1
		/// when adding and -1 when removing time, and the record ends at the source's StopDate.
		/// </summary>
		public static TimeRecord NewOvertimeRoundingTimeRecord(bool addingTime, garsaTra.Policies.TimeRecordTimeValues adjustmentTimeRecordTimeValues, TimeRecord timeRecord)
		{
            TimeRecord newTimeRecord = new TimeRecord{
                TimeRecordGuid = Guid.NewGuid(),
                TimeRecordTypeId = addingTime ? RoundUpTimeRecordTypeId : RoundDownTimeRecordTypeId,
                StartDateTypeId = 4,
                StopDateTypeId = 4,
                Comments = OvertimeRoundingTimeRecordComment,
                Reconciled = 0,
                Status = 1,
                TimeSpanMultiplier = (short)(addingTime ? 1 : - 1),
                Regular = 0m,
                Ot1 = adjustmentTimeRecordTimeValues.OT1,
                Ot2 = adjustmentTimeRecordTimeValues.OT2,
                PolicyStatus = 0x1000,
                Exported = false,
                CreatedDate = DateTime.Now,
                WorkDate = timeRecord.WorkDate,
                EmployeeGuid = timeRecord.EmployeeGuid,
                StartSiteGuid = timeRecord.StartSiteGuid,
                StopSiteGuid = timeRecord.StopSiteGuid,
                StartClockDate = null,
                StopClockDate = null,
                StartDate = SetOvertimeStartDate(adjustmentTimeRecordTimeValues.Total, timeRecord),
                StopDate = timeRecord.StopDate,
                StartActivityGuid = timeRecord.StartActivityGuid,
                StopActivityGuid = timeRecord.StopActivityGuid,
                ShiftGuid = timeRecord.ShiftGuid,
                PayCodeGuid = timeRecord.PayCodeGuid
            };

			return newTimeRecord;
		}
		/// <summary>
		/// Receives the adjustment's Total hours and returns a start time that many minutes before
		/// the source's stop time.
		/// </summary>
		private static DateTime SetOvertimeStartDate(decimal adjustmentOt1Value, TimeRecord timeRecord)
		{
			DateTime stopDate = timeRecord.StopDate.GetValueOrDefault();
			// A null StopDate becomes MinValue, and subtracting minutes from it would leave the
			// DateTime range, so it is returned unchanged.
			if(stopDate == DateTime.MinValue)
			{
				return stopDate;
			}

			// The sign is dropped, so the start always lies before the stop; for example Total
			// -1.25 gives 75 minutes and a start 75 minutes before StopDate.
			return stopDate.AddMinutes((double)(-Math.Abs(Math.Round(adjustmentOt1Value * 60m, 0))));
		}
        /// <summary>
        /// Places the hours in the single column that timeType names and uses the pay code passed
        /// in rather than the source's; the record starts at the source's StopDate.
        /// </summary>
        public static TimeRecord NewCalloutAdjustmentTimeRecord(
            decimal               adjustmentTotalHours,
            TimeRecord            originalTimeRecord,
            string                timeType,
            Guid                  payCodeGuid)
        {
            TimeRecord newTimeRecord = new TimeRecord
            {
                ActivityGuid        = originalTimeRecord.ActivityGuid,
                PayCodeGuid         = payCodeGuid,
                TimeRecordGuid = Guid.NewGuid(),
                TimeRecordTypeId = CalloutAdjustmentRecordTypeId,
                StartDateTypeId = 4,
                StopDateTypeId = 4,
                Comments = CalloutTimeRecordComment,
                Reconciled = 0,
                Status = 1,
                TimeSpanMultiplier = 1,
                Regular = timeType == "Regular" ? adjustmentTotalHours : 0,
                Ot1 = timeType == "Overtime"    ? adjustmentTotalHours : 0,
                Ot2 = timeType == "Double Time" ? adjustmentTotalHours : 0,
                PolicyStatus = 0x4000,
                Exported = false,
                CreatedDate = DateTime.Now,
                WorkDate = originalTimeRecord.WorkDate,
                EmployeeGuid = originalTimeRecord.EmployeeGuid,
                StartSiteGuid = originalTimeRecord.StartSiteGuid,
                StopSiteGuid = originalTimeRecord.StopSiteGuid,
                StartClockDate = null,
                StopClockDate = null,
                StartDate = originalTimeRecord.StopDate,
                StopDate = SetCalloutStopDate(adjustmentTotalHours, originalTimeRecord),
                StartActivityGuid = originalTimeRecord.StartActivityGuid,
                StopActivityGuid = originalTimeRecord.StopActivityGuid,
                ShiftGuid = originalTimeRecord.ShiftGuid
            };

			return newTimeRecord;
		}
		private static DateTime SetCalloutStopDate(decimal adjustmentTotalHours, TimeRecord originalTimeRecord)
		{
			DateTime stopDate = originalTimeRecord.StopDate.GetValueOrDefault();
			// The hours become whole minutes after the source's stop time; for example 2.5 hours
			// gives 150 minutes, and negative hours move the stop earlier.
			return stopDate.AddMinutes((double)Math.Round(adjustmentTotalHours * 60m, 0));
		}
		/// <summary>
		/// Copies all three hour amounts and takes both times from the adjustment values; when
		/// those came from the entity constructor, they are midnight dates.
		/// </summary>
		public static TimeRecord NewShiftVarianceAdjustmentTimeRecord(bool addingTime, garsaTra.Policies.TimeRecordTimeValues adjustmentTimeRecordTimeValues, TimeRecord orginalTimeRecord)
		{
            TimeRecord newTimeRecord = new TimeRecord
            {
                TimeRecordGuid = Guid.NewGuid(),
                TimeRecordTypeId = addingTime ? (short)10 : (short)11,
                StartDateTypeId = 4,
                StopDateTypeId = 4,
                Comments = ShiftVarianceAdjustmentTimeRecordComment,
                Reconciled = 0,
                Status = 1,
                TimeSpanMultiplier = (short)(addingTime ? 1 : - 1),
                Regular = adjustmentTimeRecordTimeValues.Regular,
                Ot1 = adjustmentTimeRecordTimeValues.OT1,
                Ot2 = adjustmentTimeRecordTimeValues.OT2,
                PolicyStatus = 0x20000,
                Exported = false,
                CreatedDate = DateTime.Now,
                WorkDate = orginalTimeRecord.WorkDate,
                EmployeeGuid = orginalTimeRecord.EmployeeGuid,
                StartSiteGuid = orginalTimeRecord.SiteGuid,
                StopSiteGuid = orginalTimeRecord.SiteGuid,
                StartClockDate = null,
                StopClockDate = null,
                StartDate = adjustmentTimeRecordTimeValues.StartDate,
                StopDate = adjustmentTimeRecordTimeValues.StopDate,
                StartActivityGuid = orginalTimeRecord.ActivityGuid,
                StopActivityGuid = orginalTimeRecord.ActivityGuid,
                ShiftGuid = orginalTimeRecord.ShiftGuid,
                PayCodeGuid = orginalTimeRecord.PayCodeGuid
            };

			return newTimeRecord;
		}
	}
}
