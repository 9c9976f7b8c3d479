/*
 * Plain data holder pairing a DataTypeItem GUID and text value with an optional location GUID,
 * number and short status, plus a DataTypeItem navigation.
 */
using System;

using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.CustomEntities
{
    public class AwaItem
    {
        public Guid DataTypeItemGUID { get; set; }
        
        public string AwaValue { get; set; }
        
        public Guid? LocationValueGUID { get; set; }
        
        public string LocationNumber { get; set; }
        
        public short LocationStatus { get; set; }

        public virtual DataTypeItem DataTypeItem { get; set; }
    }
}
