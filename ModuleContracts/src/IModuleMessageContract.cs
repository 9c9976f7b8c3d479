using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace ModuleContracts
{
    /// <summary>
    /// A message passed with ActionCompleted.
    /// </summary>
    [AddInContract]
    public interface IModuleMessageContract : IContract
    {
        string GetText();
        string GetCode();
    }
}
