/*
 * Links an employee GUID to an application name string, with navigations to both the Employee and
 * the Application.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EmployeeApplication
    {
        
        public System.Guid EmployeeGUID { get; set; }
        public string Application { get; set; }
        public virtual Employee Employees { get; set; }
        public virtual Application Applications { get; set; }
    }
}
