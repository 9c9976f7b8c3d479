// Web-service proxy written by hand (its generated Reference.cs is missing), with only the call the code makes.
namespace garsaTra.SupportContractWS {
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SupportContractSoap", Namespace="https://www.timeservices.example/")]
    public partial class SupportContract : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// The URL is read from the application settings each time a proxy is built.
        /// </summary>
        public SupportContract() {
            this.Url = global::garsaTra.Properties.Settings.Default.garsaTra_SupportContractWS_SupportContract;
        }

        /// <summary>
        /// The action and namespaces must match the service's binding, or the call is rejected.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.timeservices.example/HasSupportContract", RequestNamespace="https://www.timeservices.example/", ResponseNamespace="https://www.timeservices.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode HasSupportContract(string key, string serialNumber) {
            // This is a blocking call; a network or SOAP fault surfaces as an exception here.
            object[] results = this.Invoke("HasSupportContract", new object[] {
                        key,
                        serialNumber});
            // The reply is returned as a raw XmlNode, with no typed result.
            return ((System.Xml.XmlNode)(results[0]));
        }
    }
}
