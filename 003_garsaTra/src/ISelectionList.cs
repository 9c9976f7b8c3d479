/*
 * Contract for a disposable list that loads itself and exposes its rows as a DataTable.
 */
using System;
using System.Data;

namespace garsaTra
{
    public interface ISelectionList : IDisposable
    {
        void LoadSelectionList();

        DataTable DataTable { get; }
    }
}
