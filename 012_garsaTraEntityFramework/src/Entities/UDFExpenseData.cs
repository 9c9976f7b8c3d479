/*
 * Custom field value attached to one expense. UDFGUID names the field, ExpenseGUID the expense,
 * and Data holds the value as a string. The optional UDFValuesGUID links to a UDFValues row.
 * Unlike the employee and site values, this class has no EntityGUID.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public class UDFExpenseData : IgarsaTraEntity
    {
        #region Properties
        public Guid UDFGUID { get; set; }
        public Guid ExpenseGUID { get; set; }
        public Guid? UDFValuesGUID { get; set; }
        public string Data { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public int UDFEntityTypeID { get; set; }



        public virtual Expense Expense { get; set; }
        public virtual UDF UDF { get; set; }
        public virtual UDFValues UDFValues { get; set; }
        #endregion
    }
}
