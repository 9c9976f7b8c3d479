/*
 * Lookup with an integer ID and a name. Each UDFGroup refers to one through UDFGroupTypeID and is
 * listed in UDFGroup.
 */
using System.Collections.Generic;

namespace garsaTra.EntityFramework.Entities
{
    public class UDFGroupType
    {
        public UDFGroupType()
        {
            this.UDFGroup = new List<UDFGroup>();
        }

        public int UDFGroupTypeID { get; set; }
        public string Name { get; set; }

        public virtual ICollection<UDFGroup> UDFGroup { get; set; }
    }
}
