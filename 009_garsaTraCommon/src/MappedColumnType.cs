/*
 * Replaced by UDFEntityType; Obsolete with true makes any use a compile error.
 */
using System;

namespace garsaTra.Common
{
    [Obsolete("Use UDFEntityType instead.", true)]
    public enum MappedColumnType
    {
        Employee,
        Activity,
        Site
    }
}
