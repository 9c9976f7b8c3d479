/*
 * Contract for a disposable data holder that loads, clears and exposes one DataTable.
 */
using System;
using System.Data;

namespace garsaTra.Policies.DataLayer
{
    public interface IData : IDisposable
    {
        void Load();
        void Clear();
        DataTable DataTable { get; }
    }
}
