using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace garsaTra.SupportContractWS {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void HasSupportContractCompletedEventHandler(object sender, HasSupportContractCompletedEventArgs e);
}
