/*
 * Flat row that links an employee GUID to one alias GUID.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewEmployeeAlias
    {
        public Guid EmployeeGUID { get; set; }
        public Guid AliasGUID { get; set; }
    }
}
