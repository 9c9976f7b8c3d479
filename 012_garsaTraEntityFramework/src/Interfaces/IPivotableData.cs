/*
 * Contract pairing one entity's identifier with its named pivot values.
 */
using System;
using System.Collections.Generic;

namespace garsaTra.EntityFramework.Interfaces
{
    public interface IPivotableData
    {
        Object EntityID { get; set; }
        IEnumerable<PivotData> Data { get; set; }
    }
}
