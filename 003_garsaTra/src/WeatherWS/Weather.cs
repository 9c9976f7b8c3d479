// Web-service proxy written by hand (its generated Reference.cs is missing): the three calls the Weather
// control and LocationSearch make (a forecast comes back as the Cities element itself), their Completed events, and the event-argument classes that the
// delegates in Weather35.cs name and WeatherWebSvc.cs lacks.
namespace garsaTra.WeatherWS {
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WeatherSoap", Namespace="https://www.timeservices.example/")]
    public partial class Weather : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Each callback is created on the first async call of its kind and reused after that. It
        /// turns InvokeAsync's completion into the matching Completed event.
        /// </summary>
        private System.Threading.SendOrPostCallback GetWeather2OperationCompleted;
        private System.Threading.SendOrPostCallback GetWeatherByLocationIDOperationCompleted;
        private System.Threading.SendOrPostCallback GetWeatherCSZOperationCompleted;

        public Weather() {
            // The service address comes from the application settings.
            this.Url = global::garsaTra.Properties.Settings.Default.garsaTra_WeatherWS_Weather;
        }

        /// <summary>
        /// Raised when the matching async call finishes, whether it succeeded, failed or was
        /// cancelled.
        /// </summary>
        public event GetWeather2CompletedEventHandler GetWeather2Completed;
        public event GetWeatherByLocationIDCompletedEventHandler GetWeatherByLocationIDCompleted;
        public event GetWeatherCSZCompletedEventHandler GetWeatherCSZCompleted;

        /// <summary>
        /// XmlAnyElement hands the response element back as an XmlNode instead of deserializing it
        /// into a type.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.timeservices.example/GetWeather2", RequestNamespace="https://www.timeservices.example/", ResponseNamespace="https://www.timeservices.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlNode GetWeather2(string zipcode, string city, string state, decimal latitude, decimal longitude, string airportCode) {
            // This is synchronous: it blocks until the response arrives, and a fault is thrown to
            // the caller.
            object[] results = this.Invoke("GetWeather2", new object[] { zipcode, city, state, latitude, longitude, airportCode });
            return ((System.Xml.XmlNode)(results[0]));
        }

        /// <summary>
        /// Returns at once. The result is delivered later through GetWeather2Completed, with no
        /// user state attached.
        /// </summary>
        public void GetWeather2Async(string zipcode, string city, string state, decimal latitude, decimal longitude, string airportCode) {
            if ((this.GetWeather2OperationCompleted == null)) {
                this.GetWeather2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetWeather2OperationCompleted);
            }
            // InvokeAsync posts the completion through the callback to the synchronization context
            // of the calling thread, so on a UI thread a handler can touch controls.
            this.InvokeAsync("GetWeather2", new object[] { zipcode, city, state, latitude, longitude, airportCode }, this.GetWeather2OperationCompleted, null);
        }

        private void OnGetWeather2OperationCompleted(object arg) {
            // With no subscriber the result is dropped silently.
            if ((this.GetWeather2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The error and cancellation travel in the event arguments, not as a thrown
                // exception, so a handler must check them before reading a result.
                this.GetWeather2Completed(this, new GetWeather2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.timeservices.example/GetWeatherByLocationID", RequestNamespace="https://www.timeservices.example/", ResponseNamespace="https://www.timeservices.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlNode GetWeatherByLocationID(string locationID) {
            object[] results = this.Invoke("GetWeatherByLocationID", new object[] { locationID });
            return ((System.Xml.XmlNode)(results[0]));
        }

        public void GetWeatherByLocationIDAsync(string locationID) {
            if ((this.GetWeatherByLocationIDOperationCompleted == null)) {
                this.GetWeatherByLocationIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetWeatherByLocationIDOperationCompleted);
            }
            // Like the other async calls, this passes a null user state, so handlers cannot tell
            // overlapping calls apart.
            this.InvokeAsync("GetWeatherByLocationID", new object[] { locationID }, this.GetWeatherByLocationIDOperationCompleted, null);
        }

        private void OnGetWeatherByLocationIDOperationCompleted(object arg) {
            if ((this.GetWeatherByLocationIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The InvokeCompletedEventArgs are unpacked into the typed arguments for this
                // call.
                this.GetWeatherByLocationIDCompleted(this, new GetWeatherByLocationIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Without XmlAnyElement the reply is deserialized as a plain string.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.timeservices.example/GetWeatherCSZ", RequestNamespace="https://www.timeservices.example/", ResponseNamespace="https://www.timeservices.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetWeatherCSZ(string city, string state, string zipcode) {
            object[] results = this.Invoke("GetWeatherCSZ", new object[] { city, state, zipcode });
            // The first result is cast to string; a null reply stays null.
            return ((string)(results[0]));
        }

        public void GetWeatherCSZAsync(string city, string state, string zipcode) {
            if ((this.GetWeatherCSZOperationCompleted == null)) {
                this.GetWeatherCSZOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetWeatherCSZOperationCompleted);
            }
            this.InvokeAsync("GetWeatherCSZ", new object[] { city, state, zipcode }, this.GetWeatherCSZOperationCompleted, null);
        }

        private void OnGetWeatherCSZOperationCompleted(object arg) {
            if ((this.GetWeatherCSZCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetWeatherCSZCompleted(this, new GetWeatherCSZCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetWeatherCSZCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetWeatherCSZCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public string Result {
            get {
                // If the call failed or was cancelled, reading Result throws instead of returning
                // a value.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetWeatherCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetWeatherCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public System.Xml.XmlNode Result {
            get {
                // Throws a TargetInvocationException wrapping the error, or an
                // InvalidOperationException when the call was cancelled.
                this.RaiseExceptionIfNecessary();
                return ((System.Xml.XmlNode)(this.results[0]));
            }
        }
    }

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetWeatherLocationIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetWeatherLocationIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public System.Xml.XmlNode Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.Xml.XmlNode)(this.results[0]));
            }
        }
    }

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetLocationIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetLocationIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public string Result {
            get {
                // Like the other arguments, it throws before returning if the call failed or was
                // cancelled.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
