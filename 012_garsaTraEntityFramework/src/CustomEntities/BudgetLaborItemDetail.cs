/*
 * Plain data holder for one labor detail: an optional activity GUID, order date, regular and two
 * overtime hour amounts, and the Employee.
 */
using System;

using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.CustomEntities
{
    public class BudgetLaborItemDetail
    {
        public Guid? ActiviyGUID { get; set; }

        public DateTime? OrderDate { get; set; }

        public decimal? RegHours { get; set; }

        public decimal? OT1Hours { get; set; }

        public decimal? OT2Hours { get; set; }

        public Employee Employee { get; set; }
    }
}
