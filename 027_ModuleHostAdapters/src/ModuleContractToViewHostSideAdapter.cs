/*
 * Presents a module contract from the add-in side as the host's IModule view; the HostAdapter
 * attribute lets the add-in pipeline discover it. Every property and method forwards to the
 * contract on each call, with no caching. PerformAction wraps the host callback for the trip out
 * and turns the returned contract into a WPF element.
 */
using System;
using System.AddIn.Pipeline;
using ModuleHostViews;
using ModuleContracts;
using System.Windows;
using System.AddIn.Contract;
using ModuleHostAdapters;

namespace ModuleHostAdapters
{
    [HostAdapter()]
    public class ModuleContractToViewHostSideAdapter : IModule
    {
        #region Private Fields
        private IModuleContract _contract;

        private ContractHandle _handle;
        #endregion Private Fields

        public ModuleContractToViewHostSideAdapter(IModuleContract contract)
        {
            _contract = contract;
            // The handle holds a lifetime token on the contract, so the contract stays alive as
            // long as this adapter does.
            _handle = new ContractHandle(contract);
        }

        #region IModule Members

        public string ModuleName
        {
            get { return _contract.GetModuleName(); }
        }

        public Version ModuleVersion
        {
            get { return _contract.GetModuleVersion(); }
        }

        public Guid ModuleGuid
        {
            get { return _contract.GetModuleGuid(); }
        }

        public byte[] ModuleIcon
        {
            get { return _contract.GetModuleIcon(); }
        }

        public bool CanPerformAction(string actionCode)
        {
            return _contract.CanPerformAction(actionCode);
        }

        public FrameworkElement PerformAction(string actionCode, string actionExtras, IModuleCallback callback)
        {
            return FrameworkElementAdapters.ContractToViewAdapter(_contract.PerformAction(actionCode, actionExtras, ModuleCallbackViewToContractAddInAdapter.ViewToContractAdapter(callback)));
        }

        #endregion IModule Members
    }
}
