/*
 * Links an alias GUID to an employee GUID, with a navigation to the Employee.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EmployeeAlias
    {
        public System.Guid EmployeeGUID { get; set; }
        public System.Guid AliasGUID { get; set; }
    
        public virtual Employee Employee { get; set; }
    }
}
