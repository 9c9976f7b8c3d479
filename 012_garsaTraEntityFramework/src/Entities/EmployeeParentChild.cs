/*
 * Pairs two employees as parent and child, each given both by GUID and by an Employee navigation.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EmployeeParentChild
    {
        
        public System.Guid ParentGuid { get; set; }
        public System.Guid ChildGuid { get; set; }
        public virtual Employee Parent { get; set; }
        public virtual Employee Child { get; set; }
    }
}
