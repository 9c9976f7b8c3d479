/*
 * Flat custom field value with an explicit UDFEntityTypeID and a generic EntityGUID in place of
 * the employee- or site-specific key. It has no navigation properties, and the rest of its fields
 * match the per-entity data classes.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewUDFEntityData
    {
        public int UDFEntityTypeID { get; set; }
        public Guid UDFGUID { get; set; }
        public Guid EntityGUID { get; set; }
        public Guid? UDFValuesGUID { get; set; }
        public string Data { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }
}
