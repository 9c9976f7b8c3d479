/*
 * Extension methods on strings for Guid parsing, built on Guid.TryParse, so bad or null input
 * returns false or null instead of throwing.
 */
using System;

namespace garsaTra.EntityFramework.Common
{
    public static class Helpers
    {
        public static bool IsGuid(this String g)
        {
            System.Guid guid;
            return Guid.TryParse(g, out guid);
        }

        public static Guid? ToGuid(this String g)
        {
            System.Guid guid;
            // Text that does not parse gives null rather than Guid.Empty, so callers can tell "no
            // value" from an all-zero Guid.
            if (!Guid.TryParse(g, out guid))
            {
                return null;
            }
            return guid;
        }
    }
}
