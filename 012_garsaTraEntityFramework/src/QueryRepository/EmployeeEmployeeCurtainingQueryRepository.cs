/*
 * Adds curtaining to outgoing employee XML: for each employee, the EmployeeParentChild rows where
 * that employee is the parent are written under it as includedEmployees. The same row lookup backs
 * the hash-set and boolean queries. Employee lists come from a fresh EmployeeQueryRepository that
 * is disposed after each call. The virtual factory and logged-in-user methods let a subclass
 * substitute either one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using garsaTra.Common;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.QueryRepository
{
    public class EmployeeEmployeeCurtainingQueryRepository : GenericQueryRepository
    {
        public EmployeeEmployeeCurtainingQueryRepository() : base(new GarsaTraContext())
        {
        }

        public EmployeeEmployeeCurtainingQueryRepository(AgarsaTraContext context) : base(context)
        {
        }

        public virtual EmployeeQueryRepository GetEmployeeQueryRepository()
        {
            return new EmployeeQueryRepository();
        }

        public virtual Guid GetLoggedInUser()
        {
            return UserContext.LoggedInUser;
        }

        public List<Employee> GetEmployees(bool curtainList)
        {
            // Uses the user from UserContext when no employee id is given.
            return GetEmployees(curtainList, GetLoggedInUser());
        }

        public virtual List <Employee> GetEmployees(bool curtainList, Guid employeeId)
        {
            using (EmployeeQueryRepository empRepo = GetEmployeeQueryRepository())
            {
                return empRepo.GetEmployees(curtainList, employeeId);
            }
        }

        public virtual HashSet<Guid> GetCurtainedEmployeesHashSet(Guid employeeId)
        {
            // Duplicate child ids in the rows collapse to one entry.
            return new HashSet<Guid>(GetHierarchyForEmployee(employeeId).Select((e) => e.ChildGuid));
        }

        public XDocument AddCurtaining(XDocument doc)
        {
            // The copy is edited so the caller's document is unchanged. Each employee element
            // triggers one hierarchy query. A missing guid attribute makes First throw, and a
            // malformed one makes the Guid constructor throw, which ends the whole call.
            var docCurtained = new XDocument(doc);

            // For every employee
            foreach (var employeeElement in docCurtained.XPathSelectElements("jobClockNET/packet/employees/employee"))
            {
                // get the guid for the employee in this hierarchy
                Guid employee = new Guid(employeeElement.Attributes().First(attr => attr.Name == "guid").Value);

                // Snag their hierarchy
                var hierarchy = GetHierarchyForEmployee(employee);

                // If there is a hierarchy, create the includeEmployees node and add all the employees under
                // this one that it found
                if (hierarchy.Count > 0)
                {
                    // Employees with no child rows get no includedEmployees element at all, not an
                    // empty one.
                    var employeesXElement = new XElement("includedEmployees",
                        new XAttribute("schemaID", 100));

                    foreach (var emp in hierarchy)
                    {
                        // Guid.ToString yields lowercase hex, so ToUpper turns a value like
                        // ab12cd34-... into AB12CD34-....
                        employeesXElement.Add(new XElement("includedEmployee",
                            new XAttribute("guid", emp.ChildGuid.ToString().ToUpper())));
                    }

                    employeeElement.Add(employeesXElement);
                }
            }
                
            return docCurtained;
        }

        public List<EmployeeParentChild> GetHierarchyForEmployee(Guid employeeId)
        {
            // Returns only rows whose ParentGuid equals the id; an id with no rows yields an empty
            // list.
            return GetAll<EmployeeParentChild>(e => e.ParentGuid == employeeId).Select(e => e).ToList();
        }

        /// <summary>
        /// Retrieves whether a given employee has curtaining. (If we had IsManager this would be equivalent)
        /// </summary>
        /// <returns>Boolean value indicating whether employee has curtaining.</returns>
        public bool IsEmployeeCurtained(Guid employeeID)
        {
            return GetHierarchyForEmployee(employeeID).Count > 0;
        }
    }
}
