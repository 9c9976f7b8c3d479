/*
 * Row that pairs an employee and an activity, both held as strings, with a touch date.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewEmployeeLastDate
    {
        public string EmployeeGUID { get; set; }
        public string ActivityGUID { get; set; }
        public DateTime TouchDate { get; set; }
    }
}
