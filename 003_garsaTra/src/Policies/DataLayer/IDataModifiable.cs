/*
 * Extends IData with add, update and delete operations and a DataRow property.
 */
using System.Data;

namespace garsaTra.Policies.DataLayer
{
    public interface IDataModifiable : IData
    {
        void Add();
        void Update();
        void Delete();
        DataRow DataRow { get; }
    }
}
