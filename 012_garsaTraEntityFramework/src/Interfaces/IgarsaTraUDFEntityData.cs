/*
 * Ties one UDF to one entity by Guid, with string data and a nullable modified date.
 */
using System;

namespace garsaTra.EntityFramework.Interfaces
{
    public interface IgarsaTraUDFEntityData : IgarsaTraEntity
    {
        Guid UDFGUID { get; set; }
        Guid EntityGUID { get; set; }
        DateTime? ModifiedDate { get; set; }
        string Data { get; set; }
    }
}
