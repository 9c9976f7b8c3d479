/*
 * Records a quantity of one material used by an employee, charged either to a budget or directly
 * to a site. The computed properties read only navigations. The name and unit come from Material,
 * and the location comes from the budget's site when a budget is linked, otherwise from this row's
 * own site. Budget.TotalItemUsed sums QtyUsed across these rows.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace garsaTra.EntityFramework.Entities
{
    public class ItemUsage
    {
        /// <summary>
        /// Returns an empty string, not null, when Material is not loaded.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.Material != null)
                {
                    return this.Material.Name;
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Falls back to an empty string when either Material or its UOM navigation is null.
        /// </summary>
        public string UOM
        {
            get
            {
                if (this.Material != null)
                {
                    if (this.Material.UOM != null)
                    {
                        return this.Material.UOM.Description;
                    }
                    return "";
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// A linked Budget takes precedence over SiteGUID, even when both are set. With neither
        /// available, the result is Guid.Empty.
        /// </summary>
        public Guid LocationGUID
        {
            get
            {
                if (this.Budget != null)
                {
                    return this.Budget.SiteGUID;
                }
                else
                {
                    if (this.SiteGUID.HasValue)
                    {
                        return this.SiteGUID.Value;
                    }
                    return Guid.Empty;
                }
            }
        }
        /// <summary>
        /// Uses the same precedence as LocationGUID but needs the navigations themselves. It reads
        /// Budget.Site when Budget is loaded, and otherwise Site, which must then be non-null.
        /// </summary>
        public string LocationName
        {
            get
            {
                if (this.Budget != null)
                {
                    return this.Budget.Site.Name;
                }
                else
                {
                    return this.Site.Name;
                }
            }
        }

        public Guid ItemUsageGUID { get; set; }
        public Guid MaterialGUID { get; set; }
        public Guid? SiteGUID { get; set; }
        public Guid? BudgetGUID { get; set; }
        public decimal QtyUsed { get; set; }
        public string Note { get; set; }
        public DateTime ReportedDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public Guid? CreatedByGUID { get; set; }
        public short? CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public string CreatedAt { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public Guid? ModifiedByGUID { get; set; }
        public short? ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        public string ModifiedAt { get; set; }
        public virtual Budget Budget { get; set; }
        public virtual Material Material { get; set; }
        public virtual Site Site { get; set; }
        public virtual Employee Employee { get; set; }
    }
}
