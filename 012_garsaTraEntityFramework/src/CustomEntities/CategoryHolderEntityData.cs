/*
 * Plain data holder linking an optional category GUID and name to a holder given by a short type
 * code, optional GUID, name and number, with an assigned date.
 */
using System;

namespace garsaTra.EntityFramework.CustomEntities
{
    public class CategoryHolderEntityData
    {
        public Guid? CategoryGuid { get; set; }
        
        public string CategoryName { get; set; }

        public short HolderType { get; set; }
        
        public Guid? HolderGuid { get; set; }
       
        public string HolderName { get; set; }
        
        public string HolderNumber { get; set; }

        public DateTime AssignedDate { get; set; }
    }
}
