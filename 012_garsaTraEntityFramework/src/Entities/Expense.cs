/*
 * Records one expense: date, employee, expense type, optional site, amount and note, plus created
 * and modified audit fields. It implements IgarsaTraEntity, has navigations to the Employee,
 * ExpenseType and Site rows, and starts its UDF data collection as an empty list.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class Expense : IgarsaTraEntity
    {
        public Expense()
        {
            this.UDFExpenseData = new List<UDFExpenseData>();
        }
    
        public System.Guid ExpenseGUID { get; set; }
        public System.DateTime Date { get; set; }
        /// <summary>
        /// Employee and expense type GUIDs are not nullable, so every expense names both; only the
        /// site GUID here is optional.
        /// </summary>
        public System.Guid EmployeeGUID { get; set; }
        public System.Guid ExpenseTypeGUID { get; set; }
        public string Note { get; set; }
        public Nullable<System.Guid> SiteGUID { get; set; }
        public decimal Amount { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public Nullable<short> CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.Guid> ModifiedByGUID { get; set; }
        public Nullable<short> ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
    
        public virtual Employee Employee { get; set; }
        public virtual ExpenseType ExpenseType { get; set; }
        public virtual Site Site { get; set; }
        public virtual ICollection<UDFExpenseData> UDFExpenseData { get; set; }
    }
}
