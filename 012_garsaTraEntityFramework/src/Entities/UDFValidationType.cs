/*
 * Lookup of validation types, made of an integer ID and a type string, with the custom fields that
 * use each one.
 */
using System.Collections.Generic;

namespace garsaTra.EntityFramework.Entities
{
    public class UDFValidationType
    {
        public UDFValidationType()
        {
            this.UDF = new List<UDF>();
        }

        public int UDFValidationTypeID { get; set; }
        public string Type { get; set; }

        public virtual ICollection<UDF> UDF { get; set; }
    }
}
