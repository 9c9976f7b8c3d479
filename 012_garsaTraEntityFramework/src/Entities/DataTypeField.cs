/*
 * Defines one field of a data type: its owning type by DataTypeGUID, an optional field type and
 * size, an optional related data type, the TransmitFields and KeyField flags, and audit fields.
 * Navigations reach the owning DataType, the DataFieldType, the related DataType and the item
 * values stored for this field; the constructor starts the value collection empty.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class DataTypeField
    {
        public DataTypeField()
        {
            this.DataTypeItemValues = new List<DataTypeItemValue>();
        }
    
        public System.Guid DataTypeFieldGUID { get; set; }
        public System.Guid DataTypeGUID { get; set; }
        /// <summary>
        /// Nullable, so a field can exist without any DataFieldType.
        /// </summary>
        public Nullable<int> DataFieldTypeID { get; set; }
        public string Name { get; set; }
        public Nullable<int> Size { get; set; }
        public short Status { get; set; }
        /// <summary>
        /// Null when the field relates to no other data type; when set, it pairs with the
        /// RelationDataType navigation.
        /// </summary>
        public Nullable<System.Guid> RelationDataTypeGUID { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public Nullable<short> CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.Guid> ModifiedByGUID { get; set; }
        public Nullable<short> ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        public bool TransmitFields { get; set; }
        public bool KeyField { get; set; }
        
        public virtual DataFieldType DataFieldType { get; set; }
        public virtual DataType DataType { get; set; }
        public virtual ICollection<DataTypeItemValue> DataTypeItemValues { get; set; }
        public virtual DataType RelationDataType { get; set; }
    }
}
