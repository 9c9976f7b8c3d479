/*
 * Plain data holder pairing a location with a cost code, each given by a GUID, name and ID string,
 * plus a flag for always using the cost code in groups. The four nullable shorts hold the device
 * type that created and last modified each side.
 */
using System;

namespace garsaTra.EntityFramework.CustomEntities
{
    public class CurtainedItemEntityData
    {
        public Guid LocationGuid { get; set; }
        
        public string LocationName { get; set; }
        
        public string LocationID { get; set; }
        
        public Guid CostCodeGuid { get; set; }
        
        public string CostCodeName { get; set; }
        
        public string CostCodeID { get; set; }
        
        public bool CostCodeAlwaysUseInGroups { get; set; }
        
        public short? LocationCreatedDeviceType { get; set; }
        
        public short? LocationModifiedDeviceType { get; set; }
        
        public short? CostCodeCreatedDeviceType { get; set; }
        
        public short? CostCodeModifiedDeviceType { get; set; }
    }
}
