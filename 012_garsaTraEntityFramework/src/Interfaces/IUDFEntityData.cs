/*
 * Reads user-defined-field values for an entity, by field Guid or as a query.
 */
using System;
using System.Linq;

namespace garsaTra.EntityFramework.Interfaces
{
    public interface IUDFEntityData
    {
        String GetUDFData(Guid? UDFGUID);
        IQueryable UDFData { get; }
    }
}
