/*
 * Gives an entity a readable and writable 16-bit status code.
 */
using System;

namespace garsaTra.EntityFramework.Interfaces
{
    public interface IEntityStatus
    {
         Int16 Status { get; set; }
    }
}
