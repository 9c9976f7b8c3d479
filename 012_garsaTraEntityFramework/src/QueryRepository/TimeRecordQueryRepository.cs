using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Context;
using System.Dynamic;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.EntityFramework.Entities;
using garsaTra.Common;
using garsaTra.EntityFramework.CustomEntities;


namespace garsaTra.EntityFramework.QueryRepository
{
    public class TimeRecordQueryRepository : GenericQueryRepository
    {
        public TimeRecordQueryRepository()
            : base(new GarsaTraContext())
        { }
       
        public TimeRecordQueryRepository(AgarsaTraContext context)
            : base(context)
        { }    

        public TimeRecord GetTimeRecord(Guid timeRecordGuid){
            // Returns null when no record has this guid.
            return GetAll<TimeRecord>(t => t.TimeRecordGuid == timeRecordGuid).FirstOrDefault();
        }

        /// <summary>
        /// Returns the time record for a specific site and date.  It is up to the  person calling this method 
        /// to vet and ensure the date and site are appropriate for the current user.
        /// </summary>
        /// <param name="date"></param>
        /// <param name="siteGuid"></param>
        /// <returns></returns>
        public IEnumerable<TimeRecord> GetSiteTimeRecords(DateTime date, Guid siteGuid)
        {
            // Matches the stored work date exactly, so a date carrying a time of day finds nothing
            // unless the stored value has that same time.
            return GetAll<TimeRecord>(x => x.WorkDate.Value == date && x.SiteGuid.Value == siteGuid);
        }

        /// <summary>
        /// Returns all of the time records that have been modified, but not exported.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="stopDate"></param>
        /// <param name="exportIncompleteRecords"></param>
        /// <returns></returns>
        public virtual IEnumerable<TimeRecordModified> GetModifiedTimeRecords(DateTime startDate, DateTime stopDate, bool exportIncompleteRecords)
        {
            // Active records not yet exported always match. Because && binds tighter than ||,
            // exportIncompleteRecords only gates the first date clause. The two clauses with a
            // null start or stop date match regardless of the flag.
            return GetAll<TimeRecord>(x => (x.Status == (short)garsaTra.Common.Status.Active && x.Exported == false) ||
               (exportIncompleteRecords && (x.StartDate.Value >= startDate && x.StopDate.Value <= stopDate) ||
                                           (x.StartDate >= startDate && x.StopDate == null) ||
                                           (x.StopDate <= stopDate && x.StartDate == null)))
                .Select(timeRecord => new TimeRecordModified { TimeRecordGuid = timeRecord.TimeRecordGuid, TimeRecordTypeId = timeRecord.TimeRecordTypeId, ModifiedDate = timeRecord.ModifiedDate });
        }
    }
}
