/*
 * Holds the value of one field for one item, keyed by the item and field GUIDs, kept as a string
 * and an optional GUID.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class DataTypeItemValue
    {
        public System.Guid DataTypeItemGUID { get; set; }
        public System.Guid DataTypeFieldGUID { get; set; }
        public string Value { get; set; }
        public Nullable<System.Guid> ValueGUID { get; set; }
    
        public virtual DataTypeField DataTypeField { get; set; }
        public virtual DataTypeItem DataTypeItem { get; set; }
    }
}
