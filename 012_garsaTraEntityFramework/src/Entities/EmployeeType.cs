/*
 * Names an employee type by a short ID and lists its employees; the constructor starts that list
 * empty.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EmployeeType
    {
        public EmployeeType()
        {
            this.Employee = new List<Employee>();
        }
    
        public short EmployeeTypeID { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<Employee> Employee { get; set; }
    }
}
