/*
 * Flat row of user-defined field data. It holds the owning entity's GUID and entity type (ID,
 * abbreviation, description), the field's GUID with its group and field display names,
 * descriptions, orders and group type, a Data string, a created date and an optional modified
 * date.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewUserDefinedFieldData
    {
        public Guid EntityGUID { get; set; }
        
        public int UDFEntityTypeID { get; set; }

        public string UDFEntityTypeAbbreviation { get; set; }
        
        public string UDFEntityTypeDescription { get; set; }
        
        public Guid UDFGUID { get; set; }

        public string UDFGroupDisplayName { get; set; }
        
        public int UDFGroupDisplayOrder { get; set; }
        
        public int UDFGroupTypeID { get; set; }

        public string UDFDisplayName { get; set; }
        
        public string UDFDescription { get; set; }
        
        public int UDFDisplayOrder { get; set; }

        public string Data { get; set; }
        
        public DateTime CreatedDate { get; set; }
        
        public DateTime? ModifiedDate { get; set; }
        
        /// <summary>
        /// The value columns are an optional GUID and two strings, so a row can carry a field whose
        /// value GUID is null.
        /// </summary>
        public Guid? UDFValuesGUID { get; set; }

        public string UDFValuesData { get; set; }
        
        public string UDFValuesDisplayName { get; set; }
    }
}
