/*
 * Named group of custom fields with a display name, a display order and a UDFGroupTypeID that ties
 * it to its UDFGroupType.
 */
using System;
using System.Collections.Generic;

namespace garsaTra.EntityFramework.Entities
{
    public class UDFGroup
    {
        public UDFGroup()
        {
            // Starts UDF empty so fields can be added to a new group without a null check.
            this.UDF = new List<UDF>();
        }

        public Guid UDFGroupGUID { get; set; }
        public string DisplayName { get; set; }
        public int DisplayOrder { get; set; }
        public int UDFGroupTypeID { get; set; }

        public virtual ICollection<UDF> UDF { get; set; }
        public virtual UDFGroupType UDFGroupType { get; set; }
    }
}
