/*
 * Exposes a host-side IModuleCallback view as an IModuleCallbackContract so it can cross the
 * add-in pipeline boundary. Each contract method forwards to the wrapped view and returns its
 * result unchanged. Only ActionCompleted converts an argument: it turns the message list contract
 * into a list of ModuleMessage views. The static methods convert in both directions, and going
 * from contract back to view works by unwrapping this class.
 */
using System;
using System.AddIn.Pipeline;
using ModuleHostViews;
using ModuleContracts;
using System.Windows;
using System.AddIn.Contract;

namespace ModuleHostAdapters
{
    public class ModuleCallbackViewToContractAddInAdapter : ContractBase, IModuleCallbackContract
    {
        #region Private Fields
        private IModuleCallback _view;
        #endregion Private Fields

        public ModuleCallbackViewToContractAddInAdapter(IModuleCallback view)
        {
            _view = view;
        }

        #region IModuleCallbackContract Members

        public bool ActionCompleted(Guid moduleGuid, string actionCode, string resultCode, IListContract<IModuleMessageContract> messages)
        {
            // CollectionAdapters builds the list from two lambdas: the first wraps each message
            // contract as a view, and the second unwraps a view back to its contract.
            return _view.ActionCompleted(moduleGuid, actionCode, resultCode, CollectionAdapters.ToIList<IModuleMessageContract, ModuleMessage>(messages,
                contract => ModuleMessageHostAdapters.ContractToViewAdapter(contract), 
                view => ModuleMessageHostAdapters.ViewToContractAdapter(view)));
        }

        public bool RequestAction(Guid moduleGuid, string actionCode, string actionExtras)
        {
            return _view.RequestAction(moduleGuid, actionCode, actionExtras);
        }

        public bool SetData(Guid moduleGuid, string dataCode, byte[] data)
        {
            return _view.SetData(moduleGuid, dataCode, data);
        }

        public byte[] GetData(Guid moduleGuid, string dataCode)
        {
            return _view.GetData(moduleGuid, dataCode);
        }

        #endregion IModuleCallbackContract Members

        #region Static Methods

        public static IModuleCallbackContract ViewToContractAdapter(IModuleCallback view)
        {
            return new ModuleCallbackViewToContractAddInAdapter(view);
        }

        public static IModuleCallback ContractToViewAdapter(IModuleCallbackContract contract)
        {
            // Because of the cast, only contracts made by ViewToContractAdapter are accepted; any
            // other implementation throws InvalidCastException.
            return ((ModuleCallbackViewToContractAddInAdapter)contract)._view;
        }

        #endregion Static Methods
    }
}
