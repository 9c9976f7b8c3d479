/*
 * Several repositories built on GenericQueryRepository read and change entities through the base
 * GetAll and Update helpers, and each can either create its own GarsaTraContext or use an
 * AgarsaTraContext passed in. The reconciliation repository moves raw events between import
 * statuses in bulk. The shift repository answers shift, pay code and cost code lookups, and builds
 * display lists whose first row is a placeholder keyed by Guid.Empty. The policy queue repository
 * takes one job from a stored procedure, and the site repository filters sites by status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using Activity = garsaTra.EntityFramework.Entities.Activity;
using Site = garsaTra.EntityFramework.Entities.Site;
using Category = garsaTra.EntityFramework.Entities.Category;
using Employee = garsaTra.EntityFramework.Entities.Employee;
using RawEvents = garsaTra.EntityFramework.Entities.RawEvents;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Interfaces;
using System.Data.SqlClient;
using garsaTra.Common;
using System.Data;
using garsaTra.DataLayer;

namespace garsaTra.EntityFramework.QueryRepository
{
    public class QueryRepository : GenericQueryRepository
    {
        /// <summary>
        /// The parameterless constructor gives the repository a context of its own; the other
        /// overload lets the caller decide which context, and so which tracked entities, the
        /// repository works with.
        /// </summary>
        public QueryRepository() : base(new GarsaTraContext()) { }

        public QueryRepository(AgarsaTraContext context) : base(context) { }
    }

    public class ReconciliationQueryRepository : GenericQueryRepository
    {
        public ReconciliationQueryRepository() : base(new GarsaTraContext()) { }

        public ReconciliationQueryRepository(AgarsaTraContext context) : base(context) { }

        public virtual int ChangeImportStatusOnRawEvents(short fromStatus, short toStatus)
        {
            // Only events with no error that are not flagged DoNotProcess move from fromStatus to
            // toStatus, and ImportStatus is the only column the projection sets; the int returned
            // is whatever count Update reports.
            return this.Update<RawEvents>(
               rawEvent => rawEvent.ImportStatus == fromStatus && rawEvent.Error == 0 && rawEvent.DoNotProcess == false,
               updatedRawEvent => new RawEvents { ImportStatus = toStatus });
        }
    }

    public class ShiftQueryRepository : GenericQueryRepository
    {
        public ShiftQueryRepository() : base(new GarsaTraContext()) { }

        public ShiftQueryRepository(AgarsaTraContext context) : base(context) { }

        public Shift GetShiftById(Guid shiftGuid)
        {
            // SingleOrDefault gives null when no shift has this GUID and throws if more than one
            // does.
            return GetAll<Shift>().SingleOrDefault(x => x.ShiftGuid == shiftGuid);
        }

        public List<Category> GetEmployeeCategories()
        {
            return GetAll<Category>(x => x.CategoryTypeID == 1).ToList();
        }

        public List<Guid> GetIncludedDefaultShiftsGuids(Guid shiftGuid)
        {
            var result = new List<Guid>();

            var includedShifts = GetAll<ShiftIncludedDefaultShift>().Where(x => x.ShiftGuid == shiftGuid);
            foreach (var shift in includedShifts)
            {
                // A null DefaultShiftGuid is reported as Guid.Empty, so the list holds one entry
                // per included row, including rows with no default shift.
                result.Add(shift.DefaultShiftGuid.HasValue ? shift.DefaultShiftGuid.GetValueOrDefault() : Guid.Empty);
            }
            return result;
        }

        public List<ShiftIncludedDefaultShift> GetIncludedDefaultShifts(Guid shiftGuid)
        {
            return GetAll<ShiftIncludedDefaultShift>().Where(x => x.ShiftGuid == shiftGuid).ToList();
        }

        public Shift GetShiftByEmployeeId(Guid employeeId)
        {
            Shift resultShift = null;
            // Null comes back both when no employee has this GUID and when the employee has no
            // shift.
            var employee = GetAll<Employee>().SingleOrDefault(x => x.EmployeeGUID == employeeId);
            if (employee != null)
                resultShift = employee.Shift;
            return resultShift;
        }

         public List<Shift> GetActiveShifts()
        {
            return GetAll<Shift>().Where(x=>x.Status ==1).OrderBy(t => t.Description).ToList();
        }

         public List<Shift> GetAllShifts()
         {
             return GetAll<Shift>().OrderBy(t => t.Description).ToList();
         }

        public List<Shift> GetShiftsDisplayList(bool includeInactive = false)
        {
            return GetShiftsDisplayList(includeInactive, false);
        }

        public List<Shift> GetShiftsDisplayList(bool includeInactive, bool useAuto)
        {
            // The placeholder row comes first, with Guid.Empty and Status 1; for example
            // includeInactive false with useAuto true gives "<Auto>" followed by the active shifts
            // in Description order.
            string descr = (useAuto ? @"<Auto>" : @"<None>");
            var dataSource = new List<Shift>() { new Shift() { Description = descr, ShiftGuid = Guid.Empty, Status = 1 } };
             if (!includeInactive)
            { 
                dataSource.AddRange(GetActiveShifts());
            }
             else
             {
                 dataSource.AddRange(GetAllShifts()); 
            }
            return dataSource;
        }

        public ShiftIncludedDefaultShift GetIncludedDefaultShiftByShiftGuidAndDefaultShiftGuid(Guid shiftGuid, Guid defaultShiftGuid)
        {
            ShiftIncludedDefaultShift result = null;

            var includedShifts = GetIncludedDefaultShifts(shiftGuid);

            // Guid.Empty is turned into null so that it matches rows whose DefaultShiftGuid is
            // null, which mirrors how GetIncludedDefaultShiftsGuids reports those rows as
            // Guid.Empty.
            Guid? dsGuid = new Guid(defaultShiftGuid.ToString());
            if (dsGuid == Guid.Empty)
                dsGuid = null;
            // The loop does not stop at a match, so when several rows match, the last one is
            // returned.
            foreach (var incShift in includedShifts)
            {
                if (incShift.DefaultShiftGuid == dsGuid)
                {
                    result = incShift;
                }
            }

            return result;
        }

        public List<PayCode> GetPayCodesDisplayList(bool includeInactive = false)
        {
            return GetPayCodesDisplayList(includeInactive, false);
        }

        public List<PayCode> GetPayCodesDisplayList(bool includeInactive, bool useAuto)
        {
            string descr = (useAuto ? @"<Auto>" : @"<None>");
            var dataSource = new List<PayCode>() { new PayCode() { Name = descr, PayCodeGuid = Guid.Empty, Status = 1 } };
            if (!includeInactive)
            { 
                dataSource.AddRange(GetActivePayCodes());
            }
             else
             {
                 dataSource.AddRange(GetAllPayCodes()); 
            }
            return dataSource;
        }

        public List<PayCode> GetActivePayCodesAndNone()
        {
            List<PayCode> list = new List<PayCode>() { new PayCode() { Name = @"<None>", PayCodeGuid = Guid.Empty, Status=1 } };
            list.AddRange(GetActivePayCodes());
            return list;
        }

        public List<PayCode> GetActivePayCodes()
        {
             // GetAllPayCodes has already built a list sorted by Description, so this filter runs
             // in memory and keeps that order.
             return GetAllPayCodes().Where(x=>x.Status ==1).ToList();
        }

         public List<PayCode> GetAllPayCodes()
         {
             return GetAll<PayCode>().OrderBy(t => t.Description).ToList();
         }

        public List<Activity> GetCostCodesDisplayList()
        {
            // Builds the same list as GetActiveCostCodesAndNone: a "<None>" row with Guid.Empty,
            // then the active cost codes sorted by Description.
            List<Activity> list = new List<Activity>() { new Activity() { Description = @"<None>", ActivityGUID = Guid.Empty, Status = 1 } };
            list.AddRange(GetActiveCostCodes());
            return list;
        }

        public List<Activity> GetActiveCostCodesAndNone()
        {
            List<Activity> list = new List<Activity>() { new Activity() { Description = @"<None>", ActivityGUID = Guid.Empty, Status = 1 } };
            list.AddRange(GetActiveCostCodes());
            return list;
        }

        public List<Activity> GetActiveCostCodes()
        {
            return GetAll<Activity>().Where(x => x.Status == 1).OrderBy(t => t.Description).ToList();
        }

        public List<Shift> GetNextShiftList(Guid primaryShiftGuid, Guid selectedNextShiftGuid)
        {
            // The primary shift is always left out. The currently selected next shift is kept even
            // when it is inactive, so an existing choice still appears in the list, but it is
            // dropped when it is the same GUID as the primary shift.
            return GetAll<Shift>().Where(x => x.ShiftGuid != primaryShiftGuid && (x.ShiftGuid == selectedNextShiftGuid || x.Status == 1)).OrderBy(x=>x.Description).ToList();
        }

        public void UpdateEmployeeShifts(Shift fromShift, Shift toShift)
        {
            // A null toShift leaves newValue null, which clears the shift of every matched
            // employee.
            Guid? newValue = null;
            if (toShift != null)
                newValue = toShift.ShiftGuid;

            // fromShift must not be null. Nothing is saved here, so the changes persist only if
            // the caller saves the context the employees were loaded from.
            var employees = GetAll<Employee>(e => e.ShiftGuid == fromShift.ShiftGuid);
            foreach (var emp in employees)
            {
                emp.ShiftGuid = newValue;
            }
        }
    }

    public class PolicyQueueRepository : GenericQueryRepository
    {
        public PolicyQueueRepository() : base(new GarsaTraContext()) { }

        public PolicyQueueRepository(AgarsaTraContext context) : base(context) { }

        public PolicyQueueJob Dequeue()
        {
            // The procedure's first row is mapped to a PolicyQueueJob; null comes back when it
            // returns no rows.
            return
                base.Context.Database.SqlQuery<PolicyQueueJob>("exec usp_dequeueHeap").FirstOrDefault();
        }
    }

    public class SiteQueryRepository : GenericQueryRepository
    {

        public SiteQueryRepository() : base(new GarsaTraContext()) { }
        public SiteQueryRepository(AgarsaTraContext Context) : base(Context) { }

        public Site Get(Guid GUID)
        { return  GetAll<Site>().Where(x => x.SiteGUID == GUID).SingleOrDefault(); }
        public IEnumerable<Site> Get(bool ActiveOnly = true, bool AddNone = false)
        {
            // With ActiveOnly false, the condition is true for every site, so all sites are
            // returned; otherwise only Status 1 sites. The query is returned unexecuted and runs
            // each time it is enumerated.
            return GetAll<Site>().Where(x => (ActiveOnly==false) || (x.Status == 1)).OrderBy(x => x.Name);        

        }


    }
}
