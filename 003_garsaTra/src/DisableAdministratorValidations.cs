/*
 * Decides whether disabling an employee would leave no active administrator. It builds two
 * deferred queries from the repository. One finds holders of the administrator role within one
 * application security group. The other finds active employees who can log in, leaving out the
 * given employee. It joins them on employee GUID and answers true when the join has no rows.
 */
using System;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Security;
using SecurityRoleHolder = garsaTra.EntityFramework.Entities.SecurityRoleHolder;

namespace garsaTra
{
    public class DisableAdministratorValidations
    {
        private readonly QueryRepository _repository;

        public DisableAdministratorValidations(QueryRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// Only other employees are checked. If the given employee is the sole active
        /// administrator, the join yields zero rows and the method returns true. It also returns
        /// true when the given employee is not an administrator and nobody else is.
        /// </summary>
        public bool IsUserLastActiveAdministrator(Guid employeeGuid)
        {
            var securityRoles = GetAllAdminRoles();
            var employees = GetAllEmployeesExceptFor(employeeGuid);

            // ToList runs the joined query against the data source. Any then tests whether at
            // least one remaining active employee holds the role.
            var anyEmployeeIsActiveAdmin = Queryable.Join(securityRoles, employees,
                                             roleHolder => roleHolder.EmployeeGUID,
                                             employee => employee.EmployeeGUID,
                                             (roleHolder, employee) => new { roleHolder, employee })
                                             .Select(userSecurity => userSecurity)
                                             .Where(emp => emp.employee.Status == 1)
                                             .ToList()
                                             .Any();


            return !anyEmployeeIsActiveAdmin;
        }

        /// <summary>
        /// An employee counts here only with Status 1, a non-empty password and a non-zero
        /// LoginTypeID. The given employee is always left out.
        /// </summary>
        private IQueryable<EntityFramework.Entities.Employee> GetAllEmployeesExceptFor(Guid employeeGuid)
        {
            return _repository.GetAll<EntityFramework.Entities.Employee>()
                .Where(employee => employee.Status == 1
                && employee.EmployeeGUID != employeeGuid
                && employee.Password.Length != 0
                && employee.LoginTypeID != 0);
        }

        /// <summary>
        /// A row must match both the role's security option group and the administrator role GUID.
        /// </summary>
        private IQueryable<SecurityRoleHolder> GetAllAdminRoles()
        {
            return _repository.GetAll<SecurityRoleHolder>().Where(
                        roleHolder => roleHolder.SecurityRole.SecurityOptionUIGroupGUID == SecurityGUIDs.TimeSummit_AppSecID
                                      && roleHolder.SecurityRoleGUID == garsaTra.Security.SecurityRole.TimeSummit_AdministratorRoleGuid);
        }
    }
}
