using System;
using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace ModuleContracts
{
    /// <summary>
    /// The host's callback, passed to the module with each PerformAction.
    /// </summary>
    [AddInContract]
    public interface IModuleCallbackContract : IContract
    {
        bool ActionCompleted(Guid moduleGuid, string actionCode, string resultCode, IListContract<IModuleMessageContract> messages);
        bool RequestAction(Guid moduleGuid, string actionCode, string actionExtras);
        bool SetData(Guid moduleGuid, string dataCode, byte[] data);
        byte[] GetData(Guid moduleGuid, string dataCode);
    }
}
