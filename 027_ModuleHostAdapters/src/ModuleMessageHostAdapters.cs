/*
 * Converts module messages between contract and view form: a contract becomes a view by being
 * wrapped, and a view becomes a contract again when that wrapper is unwrapped. The wrapper reads
 * Text and Code from the contract on each access.
 */
using System.AddIn.Pipeline;
using ModuleHostViews;
using ModuleContracts;
using System.Windows;
using System.AddIn.Contract;

namespace ModuleHostAdapters
{
    internal static class ModuleMessageHostAdapters
    {
        #region Static Methods

        internal static IModuleMessageContract ViewToContractAdapter(ModuleMessage view)
        {
            // Only views built by ContractToViewAdapter can be converted; any other ModuleMessage
            // subclass makes the cast throw InvalidCastException.
            return ((ModuleMessageContractToViewAdapter)view).Contract;
        }

        internal static ModuleMessage ContractToViewAdapter(IModuleMessageContract contract)
        {
            return new ModuleMessageContractToViewAdapter(contract);
        }

        #endregion Static Methods
    }

    public class ModuleMessageContractToViewAdapter : ModuleMessage
    {
        #region Private Fields
        private IModuleMessageContract _contract;
        private ContractHandle _handle;
        #endregion Private Fields

        public ModuleMessageContractToViewAdapter(IModuleMessageContract contract)
        {
            _contract = contract;
            // Keeps a lifetime token on the contract for as long as this wrapper lives.
            _handle = new ContractHandle(_contract);
        }

        #region ModuleMessage Overridden Members

        public override string Text
        {
            get { return _contract.GetText(); }
        }

        public override string Code
        {
            get { return _contract.GetCode(); }
        }

        #endregion ModuleMessage Overridden Members

        internal IModuleMessageContract Contract
        {
            get { return _contract; }
        }
    }
}
