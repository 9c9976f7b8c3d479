/*
 * Declares a settable Guid identity that BasicEntity extends and Employee implements.
 */
using System;
using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
    public interface IGuid
    {
        Guid Guid { get; set; }
    }
}
