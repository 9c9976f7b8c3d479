/*
 * Marks a day of the week, held as text, as excluded for one employee.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class ExcludedDays
    {
        
        public System.Guid EmployeeID { get; set; }
        public string DayOfWeek { get; set; }
    }
}
