// Web-service proxy written by hand (its generated Reference.cs is missing), with only the call the code makes.
namespace garsaTra.SerialNumbersWS {
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SerialNumbersSoap", Namespace="https://www.timeservices.example/")]
    public partial class SerialNumbers : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// The endpoint comes from the application settings, so changing the service address needs
        /// no rebuild.
        /// </summary>
        public SerialNumbers() {
            this.Url = global::garsaTra.Properties.Settings.Default.garsaTra_SerialNumbersWS_SerialNumbers;
        }

        /// <summary>
        /// The attribute fixes the SOAP action and sends the call as wrapped, literal XML.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.timeservices.example/GetAll", RequestNamespace="https://www.timeservices.example/", ResponseNamespace="https://www.timeservices.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode GetAll(string token, string serialNumber) {
            // Invoke blocks the calling thread until the service replies or throws.
            object[] results = this.Invoke("GetAll", new object[] {
                        token,
                        serialNumber});
            // The single return value comes back as an XmlNode for the caller to read.
            return ((System.Xml.XmlNode)(results[0]));
        }
    }
}
