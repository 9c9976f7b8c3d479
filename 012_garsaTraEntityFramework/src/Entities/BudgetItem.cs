/*
 * A budget line that refers either to an activity, measured in hours, or to a material.
 * ActivityGUID takes precedence: when it is set, the name and unit come from the activity,
 * otherwise from the material. TotalUsed reports actual consumption. Material lines defer to
 * Budget.TotalItemUsed over the budget's item usages. Activity lines query the context's time
 * records at the budget's site within the budget's date window.
 */
using System;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using garsaTra.Common;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public class BudgetItem : IgarsaTraEntity
    {
        /// <summary>
        /// Activity lines show Activity.Description and material lines show Material.Name. When the
        /// needed navigation is unloaded the result is an empty string, and a line with neither key
        /// gives null.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.ActivityGUID == null)
                {
                    if (MaterialGUID != null)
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
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    if (this.Activity != null)
                    {
                        return this.Activity.Description;
                    }
                    else
                    {
                        return "";
                    }
                }
            }
        }

        /// <summary>
        /// Only material lines carry a description. Every other case, activity lines included,
        /// returns an empty string.
        /// </summary>
        public string Description
        {
            get
            {
                if (this.ActivityGUID == null)
                {
                    if (MaterialGUID != null)
                    {
                        if (this.Material != null)
                        {
                            return this.Material.Description;
                        }
                        else
                        {
                            return "";
                        }
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Activity lines always use the fixed unit "Hours". Material lines take the material's UOM
        /// description, or an empty string when either navigation is null. Unlike Name, this reads
        /// Material even when MaterialGUID is null.
        /// </summary>
        public string UOM
        {
            get
            {
                if (this.ActivityGUID == null)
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
                else
                {
                    return "Hours";
                }
            }
        }

        /// <summary>
        /// args[0] must exist. For activity lines it must also be an AgarsaTraContext, because the
        /// time-record query runs through it. A line with neither key returns 0 without using the
        /// context.
        /// </summary>
        public decimal? TotalUsed(params object[] args)
        {
            decimal? theReturnValue = new decimal?(default(decimal)); 

            AgarsaTraContext context = args[0] as AgarsaTraContext;

            // A material key is used here only when no activity key is present, matching the
            // precedence in Name.
            if (this.MaterialGUID.HasValue && !this.ActivityGUID.HasValue)
            {
                theReturnValue = this.Budget.TotalItemUsed(this.MaterialGUID);
            }
            else
            {
                if (!this.ActivityGUID.HasValue)
                {
                    theReturnValue = 0;
                }
                else
                {
                    DateTime localbudgetStartDate;
                    // Detects an unset StartDate, which holds DateTime's default value, by
                    // comparing string forms. In that case the window starts at the current time.
                    if (this.Budget.StartDate.ToString() == DateTime.Parse("0001-01-01 00:00:00").ToString())
                    {
                        localbudgetStartDate = global::System.DateTime.Now;
                    }
                    else
                    {
                        localbudgetStartDate = this.Budget.StartDate;
                    }

                    DateTime localbudgetEndDate;
                    if (Budget.EndDate.HasValue)
                    {
                        // Adding a day lets the upper bound include records that stop on the end
                        // day itself: an end date at midnight of day D gives a bound at midnight
                        // of day D+1. Without an EndDate the window has no upper limit.
                        localbudgetEndDate = this.Budget.EndDate.Value.AddDays(1);
                    }
                    else
                    {
                        localbudgetEndDate = global::System.DateTime.MaxValue;
                    }
                    
                    // Keeps active records for this activity at the budget's site whose start and
                    // stop both fall inside the window, excluding transit and break records.
                    var timeRecords = context.TimeRecords.Where(tt => tt.StartDate >= localbudgetStartDate && tt.StopDate <= localbudgetEndDate && tt.SiteGuid == Budget.SiteGUID && tt.Status == (short)EntityStatus.Active && tt.TimeRecordTypeId != (short)TimeRecordTypes.Transits && tt.TimeRecordTypeId != (short)TimeRecordTypes.Breaks && tt.ActivityGuid == this.ActivityGUID);
                    // Every remaining row already shares one ActivityGuid, so this yields at most
                    // one group. Its sum adds the regular and both overtime columns. With no
                    // records, FirstOrDefault yields the default of the summed type.
                    var groupedTimeRecords = timeRecords.GroupBy(tt => new 
                    {
                        ActivityGUID = tt.ActivityGuid
                    }
                    , (g) => g);
                    theReturnValue = groupedTimeRecords.Select(g => g.Sum(s => s.Regular + s.Ot1 + s.Ot2)).FirstOrDefault(); 
                }
            }
            return theReturnValue;
        }

        public Guid BudgetItemGUID { get; set; }
        public Guid BudgetGUID { get; set; }
        public Guid? MaterialGUID { get; set; }
        public Guid? ActivityGUID { get; set; }
        public decimal Quantity { get; set; }
        public decimal Cost { get; set; }
        public decimal? EstimatedPercentComplete { get; set; }
        public DateTime CreatedDate { get; set; }
        public Guid? CreatedByGUID { get; set; }
        public short? CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public Guid? ModifiedByGUID { get; set; }
        public short? ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        public virtual Budget Budget { get; set; }
        public virtual Material Material { get; set; }
        public virtual Activity Activity { get; set; }
    }
}
