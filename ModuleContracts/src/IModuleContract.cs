using System;
using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace ModuleContracts
{
    /// <summary>
    /// The contract between the host adapter (ModuleHostAdapters) and the add-in adapter (ModuleAddInAdapters).
    /// </summary>
    [AddInContract]
    public interface IModuleContract : IContract
    {
        string GetModuleName();
        Version GetModuleVersion();
        Guid GetModuleGuid();
        byte[] GetModuleIcon();
        bool CanPerformAction(string actionCode);
        INativeHandleContract PerformAction(string actionCode, string actionExtras, IModuleCallbackContract callback);
    }
}
