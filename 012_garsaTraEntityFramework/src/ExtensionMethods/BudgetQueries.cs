using System;
using System.Linq;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.ExtensionMethods
{
    public static class BudgetQueries
    {
        /// <summary>
        /// A null endDate is treated as open-ended. Results are ordered by start date, and the
        /// budget being edited is excluded.
        /// </summary>
        public static IQueryable<Budget> FindConflictingBudgetsFor(this IQueryable<Budget> queryable, Guid budgetGuid, DateTime startDate, DateTime? endDate, Guid siteGuid)
        {
            var budgetEndDate = endDate ?? DateTime.MaxValue;
            return
                queryable.Where(
                    b =>
                        (
                        // Where there IS an end date
                        ((b.EndDate != null) &&
                         (
                             // New date range fits in existing date range
                             (startDate >= b.StartDate && budgetEndDate <= b.EndDate)
                          // Existing Start Date is in new date range
                          || (b.StartDate >= startDate && b.StartDate <= budgetEndDate)
                          // Existing End Date is in new date range
                          || (b.EndDate >= startDate && b.EndDate <= budgetEndDate))) ||

                        // where existing end date == null
                        ((b.EndDate == null) &&
                            // Existing Start Date is in new date range
                            (startDate <= b.StartDate && budgetEndDate >= b.StartDate))
                        )
                    && b.SiteGUID == siteGuid
                    && b.BudgetGUID != budgetGuid)
                    .OrderBy(b => b.StartDate);
        }

        /// <summary>
        /// If effective range for this standard is starting on a date in the middle or before another open standard, we have a conflict
        /// </summary>
        public static IQueryable<Budget> FindConflictingOpenBudgetsFor(this IQueryable<Budget> queryable, Guid budgetGuid, DateTime startDate, Guid siteGuid)
        {
            // Matches an open budget at the same site that starts on or before the new start date.
            return queryable.Where(x => x.EndDate == null && x.StartDate <= startDate /*new start should include existing ones*/ && 
                x.SiteGUID == siteGuid && x.BudgetGUID != budgetGuid);
        }
    }
}
