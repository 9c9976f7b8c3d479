/*
 * Looks up which policy group an employee belongs to. It falls back to the calculator's default
 * group when no EmployeePolicyGroup row matches.
 */
using System;
using System.Linq;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.Policies
{
    public static class SharedPolicyBehavior
    {
        /// <summary>
        /// Get the employee's group guid
        /// </summary>
        public static Guid GetEmployeePolicyGroupGuid(this Guid employeeGuid, GenericQueryRepository genericQueryRepository)
        {
            var policyGroupGuid = new Guid(PolicyCalculator.DefaultPolicyGroupID);
            // Takes the first matching row, so if an employee has several rows, which group wins
            // depends on the repository's ordering.
            var employeePolicyGroup = genericQueryRepository.GetAll<EmployeePolicyGroup>().FirstOrDefault(x => x.EmployeeID == employeeGuid);

            if (employeePolicyGroup != null)
            {
                policyGroupGuid = employeePolicyGroup.PolicyGroupID;
            }

            return policyGroupGuid;
        }
    }
}
