/*
 * Plain data holder for a labor line: an optional activity with its number and description,
 * nullable performance and hour totals, a NewItem flag, the related BudgetItem and its
 * LaborDetails rows.
 */
using System;
using System.Collections.Generic;

using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.CustomEntities
{
	public class BudgetLaborItem
    {
        public Guid? ActivityGUID { get; set; }

        public string ActivityDescription { get; set; }

        public string ActivityNumber { get; set; }

        public decimal? PerformanceToBudget { get; set; }

        public decimal? TotalHours { get; set; }

        public bool NewItem { get; set; }

        public BudgetItem BudgetItem { get; set; }

        public IEnumerable<BudgetLaborItemDetail> LaborDetails { get; set; }
    }
}
