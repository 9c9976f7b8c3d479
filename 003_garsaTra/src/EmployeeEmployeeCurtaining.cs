/*
 * Manages curtain links from one employee to other employees. Each link is an EmployeeParentChild
 * row, with the curtaining employee as ParentGuid and the curtained employee as ChildGuid. The
 * repository is created in the constructor through the virtual GetRepo, and the current user comes
 * from the virtual GetLoggedInUser. Callers build a selectable list from the employees visible to
 * the logged-in user plus the GUIDs already curtained for the edited employee. They then send back
 * add and remove lists to UpdateCurtains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.Common;
using garsaTra.EntityFramework.Common;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;

namespace garsaTra
{
    public class EmployeeEmployeeCurtaining
    {
        private EmployeeEmployeeCurtainingQueryRepository _repo;

        public EmployeeEmployeeCurtaining()
        {
            _repo = GetRepo();
        }

        public virtual EmployeeEmployeeCurtainingQueryRepository GetRepo()
        {
            return new EmployeeEmployeeCurtainingQueryRepository();
        }

		public List<EntityFramework.Entities.Employee> GetEmployees(bool CurtainList, Guid LoggedInUser)
        {
            return _repo.GetEmployees(CurtainList, LoggedInUser);
        }

        /// <summary>
        /// The candidate list is fetched for the logged-in user, while Selected is computed against
        /// EmployeeId's curtain set. Active employees (Status 1) are always kept. An inactive
        /// employee is kept only if already curtained, so existing links still show. For example,
        /// an inactive curtained employee appears selected, and an inactive uncurtained one is
        /// dropped.
        /// </summary>
        public List<SelectableEntity<EntityFramework.Entities.Employee>> GetSelectableEmployeesList(bool CurtainList, Guid EmployeeId)
        {
            List<SelectableEntity<EntityFramework.Entities.Employee>> retVal = new List<SelectableEntity<EntityFramework.Entities.Employee>>();

            var EmployeeList = GetEmployees(CurtainList, GetLoggedInUser());

            var curtained = GetCurtainedEmployeesHashSet(EmployeeId);

            foreach (var employee in EmployeeList)
            {
                var selectEmployee = new SelectableEntity<EntityFramework.Entities.Employee>(employee, false);
                selectEmployee.Selected = curtained.Contains(employee.EmployeeGUID);
                if (selectEmployee.Entity.Status == 1 || selectEmployee.Selected)
                {
                    retVal.Add(selectEmployee);
                }
            }

            return retVal;
        }

        public HashSet<Guid> GetCurtainedEmployeesHashSet(Guid employeeGuid)
        {
            return _repo.GetCurtainedEmployeesHashSet(employeeGuid);
        }

        /// <summary>
        /// Reads the static user context.
        /// </summary>
        public virtual Guid GetLoggedInUser()
        {
            return UserContext.LoggedInUser;
        }

        /// <summary>
        /// Removals run first, and a pair with no stored row is skipped. New links are added next.
        /// A single Save commits all changes together.
        /// </summary>
        public void UpdateCurtains(Guid EmployeeId, List<Guid> EmployeesToAdd, List<Guid> EmployeesToRemove)
        {
            foreach (Guid GuidToRemove in EmployeesToRemove)
            {
                EmployeeParentChild EmployeeParentChildToRemove = _repo.GetById<EmployeeParentChild>(EmployeeId, GuidToRemove);
                if (EmployeeParentChildToRemove != null)
                    _repo.Delete<EmployeeParentChild>(EmployeeParentChildToRemove);
            }

            foreach (Guid GuidToAdd in EmployeesToAdd)
            {
                _repo.Add<EmployeeParentChild>(new EmployeeParentChild() { ParentGuid = EmployeeId, ChildGuid = GuidToAdd});                
            }

            _repo.Save();
            
        }


        public List<EmployeeParentChild> GetHierarchyForEmployee(Guid EmployeeId)
        {
            return _repo.GetHierarchyForEmployee(EmployeeId);
        }
    }
}
