/*
 * Names an expense type by GUID with a description, an int status, a free-form Data string and
 * audit fields, and implements IgarsaTraEntity. Its Expense collection starts as an empty list.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class ExpenseType : IgarsaTraEntity
    {
        public ExpenseType()
        {
            this.Expense = new List<Expense>();
        }
    
        public System.Guid ExpenseTypeGUID { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
        public string Data { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public Nullable<short> CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.Guid> ModifiedByGUID { get; set; }
        public Nullable<short> ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
    
        public virtual ICollection<Expense> Expense { get; set; }
        /// <summary>
        /// The constructor does not set this collection, so it stays null until something assigns
        /// it.
        /// </summary>
        public virtual ICollection<UDFExpenseTypeData> UDFExpenseTypeData { get; set; }
    }
}
