using System;
using System.Data;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Data that is loaded and cleared, with rows exposed through DataTable (the business
    /// objects' lists in garsaTra and the EntityFramework custom entities implement it).
    /// </summary>
    public interface IData : IDisposable
    {
        void Load();
        void Clear();
        DataTable DataTable { get; }
    }

    /// <summary>
    /// Adds row editing; DataRow is the row that Add, Update and Delete act on.
    /// </summary>
    public interface IDataModifiable : IData
    {
        void Add();
        void Update();
        void Delete();
        DataRow DataRow { get; }
    }
}

namespace garsaTra.DataLayer
{
    /// <summary>
    /// An object that tracks its own edits: Changed until ClearChanged.
    /// </summary>
    public interface IChangedClear
    {
        bool Changed { get; }
        void ClearChanged();
    }
}
