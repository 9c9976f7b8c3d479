/*
 * Lookup of custom field object types. Each has a name, a type string and a binary Data payload,
 * and UDF lists the custom fields that use it.
 */
using System.Collections.Generic;

namespace garsaTra.EntityFramework.Entities
{
    public class UDFObjectType
    {
        public UDFObjectType()
        {
            this.UDF = new List<UDF>();
        }

        public int UDFObjectTypeID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public byte[] Data { get; set; }

        public virtual ICollection<UDF> UDF { get; set; }
    }
}
