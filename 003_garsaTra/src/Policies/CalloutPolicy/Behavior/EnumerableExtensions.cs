/*
 * Adds a ForEach extension that runs an action on each element of a sequence, in order.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace garsaTra.Policies.CalloutPolicy.Behavior
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> item, Action<T> action)
        {
            // Enumerates at once; an exception from the action ends the loop.
            foreach (var i in item)
            {
                action(i);
            }
        }
    }
}
