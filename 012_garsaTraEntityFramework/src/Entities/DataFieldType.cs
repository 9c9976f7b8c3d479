/*
 * Holds one field type with an integer key, description and base type, plus the fields that use
 * it; the constructor starts that collection empty so adding never meets null.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class DataFieldType
    {
        public DataFieldType()
        {
            this.DataTypeFields = new List<DataTypeField>();
        }

        public int DataFieldTypeID { get; set; }
        public string Description { get; set; }
        public string BaseType { get; set; }
    
        public virtual ICollection<DataTypeField> DataTypeFields { get; set; }
    }

}
