/*
 * Exposes one read-only display name for an identifier.
 */
using System;

namespace garsaTra.EntityFramework.Interfaces
{
    public interface IDisplayIDName
    {
        String IDDisplayName { get; }
    }
}
