/*
 * Flat row that pairs an employee GUID with a name.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewActiveEmployees
    {
        public Guid EmployeeGUID { get; set; }
        public string Name { get; set; }
    }
}
