using System.Runtime.Serialization;

namespace garsaTra.JCNET
{
    /// <summary>
    /// Data contract of the gateway's credentials (the generated service reference is missing); the
    /// code sets none of its members, so it carries none.
    /// </summary>
    [DataContract(Name = "AuthenticationContract", Namespace = "http://schemas.datacontract.org/2004/07/JobClockNET.Gateway.DataContracts")]
    internal class AuthenticationContract
    {
    }
}
