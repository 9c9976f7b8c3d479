/*
 * Contract for a disposable entry surface exposing a DataTable, an Update call and a validity
 * flag.
 */
using System;
using System.Data;

namespace garsaTra
{
    public interface IQuickEntry: IDisposable
    {
        DataTable DataTable { get; }
        void Update();
        bool IsValid { get; }
    }
}
