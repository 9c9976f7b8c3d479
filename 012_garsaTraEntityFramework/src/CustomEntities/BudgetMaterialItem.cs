/*
 * Plain data holder for a material line. It carries the BudgetItem with a nullable performance
 * value and a NewItem flag, the material's identifying columns, and usage columns for the reported
 * quantity with its employee, activity, date, note and optional budget and site GUIDs.
 */
using System;
using System.ComponentModel;

using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.CustomEntities
{
	public class BudgetMaterialItem
    {
        public BudgetItem BudgetItem { get; set; }
        public decimal? PerformanceToBudget { get; set; }
        public bool NewItem { get; set; }

        //Material Columns
        public Guid MaterialGUID { get; set; }
        public string MaterialNumber { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public string Category { get; set; }
        public string UnitOfMeasure { get; set; }

        //ItemUsage Columns
        public decimal? QuantityUsed { get; set; }
        public string EmployeeName { get; set; }
        public string ActivityDescription { get; set; }
        public DateTime ReportedDate { get; set; }
        public string Note { get; set; }
        public Guid ItemUsageGUID { get; set; }
        public Guid? BudgetGUID { get; set; }
        public Guid? SiteGUID { get; set; }

        /// <summary>
        /// Holds child rows of this same type in a BindingList, which raises list-change
        /// notifications when items are added or removed.
        /// </summary>
        public BindingList<BudgetMaterialItem> MaterialDetails { get; set; }
    }
}
