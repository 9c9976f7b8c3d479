/*
 * A budget for one site, holding planned BudgetItems and recorded ItemUsages. TotalItemUsed sums
 * the recorded quantities for one material, and BudgetItem.TotalUsed calls it to report material
 * consumption. DisplayName builds a label from the name and the date range. Both read only this
 * instance's in-memory properties and collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public class Budget : IgarsaTraEntity
    {
        /// <summary>
        /// Filters ItemUsages to the given material. Every remaining row shares the same key, so
        /// the grouping yields at most one group, and that group's QtyUsed sum is returned. When
        /// there is no matching usage, including when a null MaterialGUID is passed, which never
        /// equals a usage's non-null key, FirstOrDefault gives 0.
        /// </summary>
        public decimal TotalItemUsed(Guid? MaterialGUID)
        {
            return  ItemUsages.Where(b => b.MaterialGUID == MaterialGUID)
                    .GroupBy(b => b.MaterialGUID)
                    .Select(g => g.Sum(s => s.QtyUsed))
                    .FirstOrDefault();
        }

        /// <summary>
        /// Produces "Name - start - end" in the current culture's short date pattern. A missing
        /// EndDate prints "No End Date". A budget whose BudgetGUID is Guid.Empty shows "None"
        /// instead.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (this.BudgetGUID != Guid.Empty)
                {
                    string strEnd;
                    if (!this.EndDate.HasValue)
                    {
                        strEnd = "No End Date";
                    }
                    else
                    {
                        strEnd = this.EndDate.Value.ToString("d");
                    }
                    return string.Format("{0} - {1} - {2}", this.Name, this.StartDate.Date.ToString("d"), strEnd);
                }
                else
                {
                    return "None";
                }

            }
        }

        /// <summary>
        /// Starts both child collections empty, so TotalItemUsed can run on a new budget and
        /// returns 0.
        /// </summary>
        public Budget()
        {
            this.BudgetItems = new List<BudgetItem>();
            this.ItemUsages = new List<ItemUsage>();
        }

        public Guid BudgetGUID { get; set; }
        public Guid SiteGUID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public decimal? EstimatedPercentComplete { get; set; }
        public DateTime CreatedDate { get; set; }
        public Guid? CreatedByGUID { get; set; }
        public short? CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public Guid? ModifiedByGUID { get; set; }
        public short? ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        public virtual Site Site { get; set; }
        public virtual ICollection<BudgetItem> BudgetItems { get; set; }
        public virtual ICollection<ItemUsage> ItemUsages { get; set; }
    }
}
