/*
 * Keeps one flag for an employee on a work date; Flag is nullable, so it can be true, false or
 * unset.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EmployeeWorkDateFlag
    {
        public System.Guid EmployeeGUID { get; set; }
        public System.DateTime WorkDate { get; set; }
        public Nullable<bool> Flag { get; set; }
    
        public virtual Employee Employee { get; set; }
    }
}
