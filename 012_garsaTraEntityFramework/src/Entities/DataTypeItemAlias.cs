/*
 * Links one alias GUID to a DataTypeItem by its GUID, with a navigation back to that item.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class DataTypeItemAlias
    {
        public System.Guid DataTypeItemGUID { get; set; }
        public System.Guid AliasGUID { get; set; }
    
        public virtual DataTypeItem DataTypeItem { get; set; }
    }
}
