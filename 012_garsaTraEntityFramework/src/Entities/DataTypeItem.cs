/*
 * Stores one data item, whose per-field values live in DataTypeItemValues and whose extra GUIDs
 * live in DataTypeItemAlias. It may point to a StoryBoardVersion and a TimeRecord through nullable
 * GUIDs, and carries created and modified audit fields. The constructor sets both collections to
 * empty lists so values and aliases can be added at once.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class DataTypeItem
    {
        public DataTypeItem()
        {
            this.DataTypeItemValues = new List<DataTypeItemValue>();
            this.DataTypeItemAlias = new List<DataTypeItemAlias>();
        }
    
        public System.Guid DataTypeItemGUID { get; set; }
        public Nullable<System.Guid> StoryBoardVersionGUID { get; set; }
        public short Status { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public Nullable<short> CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.Guid> ModifiedByGUID { get; set; }
        public Nullable<short> ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        /// <summary>
        /// Nullable, so an item need not belong to any time record; it pairs with the TimeRecord
        /// navigation.
        /// </summary>
        public Nullable<System.Guid> TimeRecordGUID { get; set; }
        
        public virtual StoryBoardVersion StoryBoardVersion { get; set; }
        public virtual TimeRecord TimeRecord { get; set; }
        public virtual ICollection<DataTypeItemValue> DataTypeItemValues { get; set; }
        public virtual ICollection<DataTypeItemAlias> DataTypeItemAlias { get; set; }
    }
}
