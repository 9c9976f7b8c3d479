/*
 * Extends ISelectionList with a load taking a nullable GUID and an AddAll flag that defaults to
 * true.
 */
using System;

namespace garsaTra
{
    public interface ICurtainingList : ISelectionList, IDisposable
    {
        void LoadSelectionList(Guid? CurtainingGUID, bool AddAll = true);
    }
}
