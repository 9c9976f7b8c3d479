/*
 * Summary row that combines a work date with employee, jobsite and cost code details. Each of
 * those has a name, a number, a cost and a category as text, and the row also holds hours with
 * regular and two overtime amounts.
 */
using System;


namespace garsaTra.EntityFramework.Entities
{
    public class ViewTimeSummary
    {
        //Record
        public DateTime? WorkDate { get; set; }

        //Employee
        public string EmployeeNameFirstNameFirst { get; set; }
        public string EmployeeNameLastNameFirst { get; set; }
        public string EmployeeNumber { get; set; }
        /// <summary>
        /// EmployeeCost is always present, while the jobsite and cost code costs are nullable
        /// decimals.
        /// </summary>
        public decimal EmployeeCost { get; set; }
        public string EmployeeCategory { get; set; }

        //Jobsite
        public string JobsiteName { get; set; }
        public string JobsiteNumber { get; set; }
        public decimal? JobsiteCost { get; set; }
        public string JobsiteCategory { get; set; }

        //CostCode
        public string CostCodeName { get; set; }
        public string CostCodeNumber { get; set; }
        public decimal? CostCodeCost { get; set; }
        public string CostCodeCategory { get; set; }
        
        //Data
        public decimal? Hours { get; set; }
        public decimal? Regular { get; set; }
        public decimal? OT1 { get; set; }
        public decimal? OT2 { get; set; }
    }
}
