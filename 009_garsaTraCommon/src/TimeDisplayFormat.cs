/*
 * Ways of formatting a time value for display, with Time at zero.
 */
using System;

namespace garsaTra.Common
{
    public enum TimeDisplayFormat
    {
        Time,
        Decimal,
        String,
        DotNetDecimal
    }
}
