using System;
using System.Text;
using System.Net;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;

using OpenNETCF.Net;

using Microsoft.WindowsMobile.Status;
using garsaTra.CF.Util;

namespace RalsaTix.Net
{
    /// <summary>
    /// Web service array handler that hides the used web service
    /// definition that is being used to communicate with the server.
	/// </summary>
	class WebService
	{		
		#region Declarations
		private WebServiceDelegate _delegate;
		private ConnectionManager _connectionManager;	
		private String _savePath = null;

        // Connection methods
        private WiFiHelper _wifiHelper = null;
        private GprsHelper _gprsHelper = null;
        private ModemHelper _modemHelper = null;		
		#endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
		public WebService()
		{
		}
	
		/// <summary>
        /// Open the web service and get ready to communicate with any web service defintion.
        /// </summary>
        /// <param name="webDelegate">Containts the different event handlers</param>
        /// <returns>0 if successfull else 100</returns>
        public int OpenService(WebServiceDelegate webDelegate)
        {
            // Keep the event delegate
            _delegate = webDelegate;

            // Setup the save paht for the web service response temp file
            _savePath = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath), "Response.xml");
            // A response file left over from an earlier call is removed here, so a failed call
            // cannot leave an older reply on disk under the same name.
            if (File.Exists(_savePath))
            {
                File.Delete(_savePath);
            }

            // Initialize connection variables
            _connectionManager = new ConnectionManager();
            // The current connection details are logged before connecting, so the log shows the
            // network state the sync started from.
            LogFile.Instance.AddInfo(Misc.GetConnectionInfo());
            // The result of Connect is returned as is: 0 when a connection already exists or one
            // was made, 100 when the chosen helper did not reach Connected.
            return Connect(_connectionManager);
        }

        /// <summary>
        /// Calls the currently loaded web service definition with the given url, headers and content.
        /// </summary>
        /// <param name="request">Request xml content</param>
        public void CallService(string request)
        {
            try
            {
                // Validate server certificates
                ServicePointManager.CertificatePolicy = new ValidatingCertificatePolicy();

                // Build up soap request - TRICKY: do not use any StreamWriter as those tend to generate a 'strange'
                //     character at the beginning of the string data.
                //     See Microsoft KB: http://support.microsoft.com/kb/260519.
                var xml = new StringBuilder();
                // The envelope is built as a string and encoded once below. The request text is
                // inserted without escaping, so it must already be valid XML content for the Xml
                // element.
                xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                xml.Append("<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>");
                xml.Append("<SyncXml xmlns=\"http://services.timesync.example/\">");
                xml.Append("<Xml>");
                xml.Append(request);
                xml.Append("</Xml>");
                xml.Append("</SyncXml></soap:Body></soap:Envelope>");

                // Get our bytes
                byte[] bytes = Encoding.UTF8.GetBytes(xml.ToString());

                // Setup request
                var webRequest = WebRequest.Create(AppSettings.Instance.GetJobClockNetUrl());
                webRequest.ContentType = "text/xml; charset=utf-8";
                webRequest.Method = "POST";
                // ContentLength must equal the encoded byte count, not the character count.
                // Multi-byte UTF-8 characters make these differ.
                webRequest.ContentLength = bytes.Length;

                // Write soap content to stream
                Stream st = webRequest.GetRequestStream();
                try
                {
                    st.Write(bytes, 0, bytes.Length);
                }
                finally
                {
                    st.Close();
                }

                // Read out response
                WebResponse webResponse = webRequest.GetResponse();
                StreamReader sr = null;
                FileStream fs = null;
                StreamWriter sw = null;
                try
                {
                    sr = new StreamReader(webResponse.GetResponseStream());

                    // Open the file to save the response content
                    fs = File.Open(_savePath, FileMode.Create);
                    sw = new StreamWriter(fs);

                    // The response is copied in 50 KB character chunks (51,200 chars), so a large
                    // reply never has to sit in memory as one string.
                    int bufferSize = 1024 * 50;
                    char[] buffer = new char[bufferSize];
                    while (!sr.EndOfStream)
                    {
                        int numRead = sr.Read(buffer, 0, bufferSize);
                        // Only numRead characters are written, because the last read usually fills the
                        // buffer only partly.
                        sw.Write(buffer, 0, numRead);
                    }
                }
                finally
                {
                    // The writer is closed before the completion callback, so the file is flushed and
                    // complete when the delegate opens it.
                    if (sw != null) sw.Close();
                    if (fs != null) fs.Close();
                    if (sr != null) sr.Close();
                    webResponse.Close();
                }

                // On success the second argument is the saved file path. On failure it is the
                // exception text, so the meaning of that argument depends on the code.
                _delegate.WebServiceCallCompleted(0, _savePath);
            }
            catch (Exception ex)                
            {
                LogFile.Instance.AddException(ex);
                // Any failure while sending, receiving or saving is reported as code 100 rather
                // than thrown.
                _delegate.WebServiceCallCompleted(100, ex.ToString());
            }
        }
        					
		/// <summary>
        /// Close the web service.
        /// </summary>
        /// <returns>0</returns>
        public int CloseService()
        {
            // This tears down only the helpers that Connect created, so it is a no-op when a
            // connection already existed.
            Disconnect(_connectionManager);
            return 0;
        }

        /// <summary>
        /// Connect to the network using the connection settings.
        /// </summary>
        /// <param name="connectionManager">Connection manager to connect with</param>
        /// <returns>0 if ok, 100 otherwise</returns>
        private int Connect(ConnectionManager connectionManager)
        {
            int err = 0;

            // A new connection is only made when the device reports none. If any connection
            // already exists, no helper is created and Disconnect later has nothing to close.
            if (SystemState.ConnectionsCount == 0)
            {
                // ConnectionMethod 1 selects the network path. Any other value falls through to
                // the modem.
                if (AppSettings.Instance.ConnectionMethod == 1)
                {
                    // Network
                    if (AppSettings.Instance.NetworkPreference == 0) // WiFi
                    {
                        this._wifiHelper = new WiFiHelper();
                        // Only the WiFi helper receives the delegate, so only this path can raise
                        // delegate events while connecting.
                        this._wifiHelper.Connect(connectionManager, _delegate);
                    }
                    else // GPRS
                    {
                        this._gprsHelper = new GprsHelper();
                        this._gprsHelper.Connect(connectionManager);
                    }
                }
                else
                {
                    // Modem
                    this._modemHelper = new ModemHelper();
                    this._modemHelper.Connect(connectionManager);
                }

                // Success is judged by the connection manager's status after the helper returns,
                // not by any value the helper reports.
                if (connectionManager.Status != ConnectionStatus.Connected)
                {
                    err = 100;
                }
            }
            return err;
        }

        /// <summary>
        /// Disconnect from the network or modem.
        /// </summary>
        /// <param name="connectionManager">Connection manager to disconnect</param>
        private void Disconnect(ConnectionManager connectionManager)
        {
            // Network
            if (this._wifiHelper != null)
            {
                this._wifiHelper.Disconnect();
                this._wifiHelper = null;
            }
            if (this._gprsHelper != null)
            {
                this._gprsHelper.Disconnect();
                this._gprsHelper = null;
            }

            // Modem
            if (this._modemHelper != null)
            {
                // The modem helper is given the shared connection manager to hang up. The WiFi and
                // GPRS helpers take no argument.
                this._modemHelper.Disconnect(this._connectionManager);
                this._modemHelper = null;
            }
        }

        // Helper class to accept only valid https certificates
        private class ValidatingCertificatePolicy : ICertificatePolicy
        {
            public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest req, int problem)
            {
                // A nonzero problem code rejects the certificate, and the request then fails
                // inside CallService.
                return problem == 0;
            }
        }
    }
}
