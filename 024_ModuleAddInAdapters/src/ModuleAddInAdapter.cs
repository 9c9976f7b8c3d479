/*
 * Adapts an add-in's IModule view to the IModuleContract that crosses the isolation boundary, and
 * adapts the host's callback contract back into a ModuleCallback view the add-in can call.
 * PerformAction wraps the incoming callback contract, runs the add-in's action, and turns the
 * returned framework element into a native handle contract. When the add-in reports completion,
 * ModuleCallbackContractToViewAdapter converts its message list into a contract list, using
 * ModuleMessageViewToContractAddInAdapter in both directions.
 */
using System;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using ModuleContracts;
using ModuleAddInViews;
using ModuleCallback = ModuleAddInViews.ModuleCallback;

namespace ModuleAddInAdapters
{
    /// <summary>
    /// The AddInAdapter attribute lets the System.AddIn pipeline discover this class as the
    /// add-in-side adapter for IModuleContract.
    /// </summary>
    [AddInAdapter]
    public class ModuleViewToContractAddInSideAdapter: ContractBase, IModuleContract
    {
        // 'view' references a real object in the AddIn
        private IModule _view;

        public ModuleViewToContractAddInSideAdapter(IModule view)
        {
            this._view = view;
        }

        public virtual string GetModuleName()
        {
            return _view.ModuleName;
        }

        public virtual Version GetModuleVersion()
        {
            return _view.ModuleVersion;
        }
        public virtual Guid GetModuleGuid()
        {
            return _view.ModuleGuid;
        }

        public virtual byte[] GetModuleIcon()
        {
            return _view.ModuleIcon;
        }

        public bool CanPerformAction(string actionCode)
        {
            return _view.CanPerformAction(actionCode);
        }

        public System.AddIn.Contract.INativeHandleContract PerformAction(string actionCode, string actionExtras, IModuleCallbackContract callback)
        {
            // Each call builds a new callback view around the given contract, and the add-in's
            // returned UI element crosses the boundary as an INativeHandleContract.
            return FrameworkElementAdapters.ViewToContractAdapter(this._view.PerformAction(actionCode, actionExtras, ModuleCallbackHostAdapters.ContractToViewAdapter(callback)));
        }
    }

    static internal class ModuleCallbackHostAdapters
    {
        static internal IModuleCallbackContract ViewToContractAdapter(ModuleCallback view)
        {
            // The cast succeeds only for views created by ContractToViewAdapter below; any other
            // ModuleCallback throws InvalidCastException.
            return ((ModuleCallbackContractToViewAdapter)view).Contract;
        }
        static internal ModuleCallback ContractToViewAdapter(IModuleCallbackContract contract)
        {
            return new ModuleCallbackContractToViewAdapter(contract);
        }
    }

    public class ModuleCallbackContractToViewAdapter:ModuleCallback
    {
        private IModuleCallbackContract _contract;

        // ContractHandle is used to keep a reference to the core-side object
        // around to prevent it from being garbage collected on the core side.
        private ContractHandle _handle;

        public ModuleCallbackContractToViewAdapter(IModuleCallbackContract contract)
        {
            _contract = contract;
            // Taking the ContractHandle in the constructor ties the core-side object's lifetime to
            // this adapter.
            _handle = new ContractHandle(_contract);
        }

        public override bool ActionCompleted(Guid moduleGuid, string actionCode, string resultCode, IList<ModuleMessage> messages)
        {
            // The list is wrapped with converters for both directions, so items leave as
            // IModuleMessageContract and can be mapped back to ModuleMessage views.
            return _contract.ActionCompleted(moduleGuid, actionCode, resultCode, CollectionAdapters.ToIListContract<ModuleMessage, IModuleMessageContract>(
                messages,
                new Converter<ModuleMessage, IModuleMessageContract>(ModuleMessageViewToContractAddInAdapter.ViewToContractAdapter),
                new Converter<IModuleMessageContract, ModuleMessage>(ModuleMessageViewToContractAddInAdapter.ContractToViewAdapter)
            ));
        }
        
        public override bool RequestAction(Guid moduleGuid, string actionCode, string actionExtras)
        {
            return _contract.RequestAction(moduleGuid, actionCode, actionExtras);
        }
        
        public override bool SetData(Guid moduleGuid, string dataCode, byte[] data)
        {
            return _contract.SetData(moduleGuid, dataCode, data);
        }
        
        public override byte[] GetData(Guid moduleGuid, string dataCode)
        {
            return _contract.GetData(moduleGuid, dataCode);
        }

        /// <summary>
        /// ModuleCallbackHostAdapters.ViewToContractAdapter uses this to unwrap the original
        /// contract instead of wrapping it again.
        /// </summary>
        internal IModuleCallbackContract Contract
        {
            get { return this._contract; }
        }    
    }

    public class ModuleMessageViewToContractAddInAdapter : ContractBase, IModuleMessageContract
    {
        private ModuleMessage _view;

        public ModuleMessageViewToContractAddInAdapter(ModuleMessage view)
        {
            this._view = view;
        }

        public string GetText()
        {
            return this._view.Text;
        }

        public string GetCode()
        {
            return this._view.Code;
        }

        static public IModuleMessageContract ViewToContractAdapter(ModuleMessage view)
        {
            return new ModuleMessageViewToContractAddInAdapter(view);
        }

        static public ModuleMessage ContractToViewAdapter(IModuleMessageContract contract)
        {
            // Unwraps rather than rebuilds, so only contracts made by ViewToContractAdapter above
            // pass the cast.
            return ((ModuleMessageViewToContractAddInAdapter)contract)._view;
        }
    }
}
