/*
 * Flat row that ties an employee to a policy group and one of its policies. It carries the policy
 * description and the GUID of the group-policy link.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewEmployeePolicyGroup
    {
        public Guid EmployeeID { get; set; }
        public Guid PolicyGroupID { get; set; }
        public string PolicyDescription { get; set; }
        public Guid PolicyID { get; set; }
        public Guid PolicyGroupPolicyID { get; set; }
    }
}
