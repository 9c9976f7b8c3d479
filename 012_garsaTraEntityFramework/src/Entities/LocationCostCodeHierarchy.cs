/*
 * Links a location to a cost code, where the location is a Site and the cost code is an Activity.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class LocationCostCodeHierarchy
    {
        public System.Guid LocationGUID { get; set; }
        public System.Guid CostCodeGUID { get; set; }
        public virtual Site Location { get; set; }
        public virtual Activity CostCode { get; set; }
    }
}
