/*
 * Links a shift to an optional default shift under an integer row ID.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class ShiftIncludedDefaultShift
    {
        
        public int RowId { get; set; }
        public System.Guid ShiftGuid { get; set; }
        public Nullable<System.Guid> DefaultShiftGuid { get; set; }
    }
}
