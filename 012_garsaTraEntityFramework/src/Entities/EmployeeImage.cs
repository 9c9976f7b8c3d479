/*
 * Joins an employee to an image by their GUIDs, with navigations to both the Employee and the
 * Image.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EmployeeImage
    {
        public System.Guid EmployeeGUID { get; set; }
        public System.Guid ImageGUID { get; set; }
        
        public virtual Image Image { get; set; }
        public virtual Employee Employee { get; set; }
    }
}
