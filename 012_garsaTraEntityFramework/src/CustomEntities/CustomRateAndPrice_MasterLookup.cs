/*
 * Plain data holder for one custom rate or price rule. For each of activity, employee and site it
 * has a flag and an optional GUID, followed by regular and two overtime values and a short type
 * ID.
 */
using System;

namespace garsaTra.EntityFramework.CustomEntities
{
    public class CustomRateAndPrice_MasterLookup
    {
        public bool ActCategoryRule { get; set; }
        
        public Guid? ActivityGUID { get; set; }
        
        public bool EmpCategoryRule { get; set; }
        
        public Guid? EmployeeGUID { get; set; }
        
        public bool SiteCategoryRule { get; set; }
        
        public Guid? SiteGUID { get; set; }
        
        public string REG { get; set; } //formated values
        
        public string OT1 { get; set; }
        
        public string OT2 { get; set; }
        
        /// <summary>
        /// These doubles are set separately from the REG, OT1 and OT2 strings, and no code here
        /// keeps the two forms in step.
        /// </summary>
        public double dREG { get; set; }
        
        public double dOT1 { get; set; }
        
        public double dOT2 { get; set; }
        
        public short CustomRateAndPriceTypeID { get; set; }
    }
}
