/*
 * Links an employee to a policy group; both keys are GUIDs, named EmployeeID and PolicyGroupID,
 * paired with the two navigation properties.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EmployeePolicyGroup
    {
        public System.Guid EmployeeID { get; set; }
        public System.Guid PolicyGroupID { get; set; }
        public virtual Employee Employees { get; set; }
        public virtual PolicyGroup PolicyGroup { get; set; }
    }
}
