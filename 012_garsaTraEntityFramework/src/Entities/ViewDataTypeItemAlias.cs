/*
 * Entity pairing a data type item GUID with an alias GUID.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewDataTypeItemAlias
    {
        public Guid DataTypeItemGUID { get; set; }
        
        public Guid AliasGUID { get; set; }
    }
}
