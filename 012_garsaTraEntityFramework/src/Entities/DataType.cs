/*
 * Describes a data type by GUID and name, with an optional system type and audit fields for who
 * created and last changed it, and on which device. The constructor sets both DataTypeField
 * collections to empty lists, so a new type can take fields at once.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class DataType
    {
        public DataType()
        {
            this.DataTypeFields = new List<DataTypeField>();
            this.DataTypeFieldRelation = new List<DataTypeField>();
        }
    
        public System.Guid DataTypeGUID { get; set; }
        public string Name { get; set; }
        public short Status { get; set; }
        /// <summary>
        /// Nullable, so a data type can exist with no SystemType linked.
        /// </summary>
        public Nullable<short> SystemTypeID { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public Nullable<short> CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.Guid> ModifiedByGUID { get; set; }
        public Nullable<short> ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        
        public virtual ICollection<DataTypeField> DataTypeFields { get; set; }
        /// <summary>
        /// Holds DataTypeField items like DataTypeFields does; DataTypeField has both a DataType
        /// and a RelationDataType reference, which is why two collections of that element type sit
        /// here side by side.
        /// </summary>
        public virtual ICollection<DataTypeField> DataTypeFieldRelation { get; set; }
        public virtual SystemType SystemType { get; set; }
        public Guid ProcessorGUID { get; set; }
    }
}
