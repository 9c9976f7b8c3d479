/*
 * Talks to two kinds of remote endpoint. CallService wraps a sync XML payload in a SOAP envelope,
 * posts it to the legacy service picked by a server index, and returns the inner XML of the result
 * element, or null after logging any failure. CallApi posts a JSON body to a full URL, stores the
 * authToken from the JSON reply in AppSettings.ConnectToken and reduces the outcome to 0, 404 or
 * 100. The remaining static helpers build the request XML that CallService carries and format
 * dates for it.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Xml;
using System.Reflection;
using Newtonsoft.Json;

using Common;

namespace SyncCenter
{
    /// <summary>
    /// This class is used to interface with legacy web services for the Data Sync
    /// </summary>
    class WebService
    {
        /// <summary>
        /// Returns null on any exception, such as malformed input XML, a network failure or a reply
        /// without the expected result node; the exception is logged first.
        /// </summary>
        static public string CallService(int server, string xml)
        {
            try
            {
                LogFile.Instance.Info("WebService.CallService");

                // The service is picky about the XML it accepts, so use XmlDocument to strip the XML declaration
                XmlDocument xdoc = new XmlDocument();
                // An XML declaration may only appear at the very start of a document, so leaving
                // one in the payload would make the envelope invalid once the payload is nested
                // inside the Xml element.
                xdoc.LoadXml(xml);
                foreach (XmlNode node in xdoc.ChildNodes)
                {
                    if (node is XmlDeclaration)
                    {
                        xdoc.RemoveChild(node);
                    }
                }
                xml = xdoc.InnerXml;

                // Create the SOAP packet
                StringBuilder soappPacket = new StringBuilder();
                // The payload is appended as raw markup rather than escaped text, so the service
                // receives it as child elements of Xml.
                soappPacket.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                soappPacket.Append("<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>");
                soappPacket.Append("<SyncXml xmlns=\"http://services.eltario.net/\">");
                soappPacket.Append("<Xml>");
                soappPacket.Append(xml);
                soappPacket.Append("</Xml>");
                soappPacket.Append("</SyncXml></soap:Body></soap:Envelope>");

                // ContentLength comes from the UTF-8 byte count rather than the string length, so
                // multi-byte characters are counted correctly.
                byte[] bytes = Encoding.UTF8.GetBytes(soappPacket.ToString());


                // Now send the SOAP packet to the server via WebRequest.
                WebRequest req = WebRequest.Create(GetUrlForServer(server));
                req.ContentType = "text/xml; charset=utf-8";
                req.Method = "POST";
                req.ContentLength = bytes.Length;
                System.IO.Stream writeReq = req.GetRequestStream();
                writeReq.Write(bytes, 0, bytes.Length);
                writeReq.Close();

                // Read the response
                StreamReader reader2 = new StreamReader(req.GetResponse().GetResponseStream());
                string s = reader2.ReadToEnd();
                reader2.Close();

                // Extract the inner XML string for the document entry
                XmlDocument xdoc2 = new XmlDocument();
                xdoc2.LoadXml(s);
                // These prefixes are local aliases. The XPath matches on the namespace URIs,
                // whatever prefixes the server used in its reply.
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc2.NameTable);
                nsmgr.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
                nsmgr.AddNamespace("jcn", "http://services.eltario.net/");
                XmlNode node2 = xdoc2.SelectSingleNode("/soap:Envelope/soap:Body/jcn:SyncXmlResponse/jcn:SyncXmlResult", nsmgr);

                LogFile.Instance.Info("WebService.CallService got " + s.Length + " bytes");
                return node2.InnerXml;
            }
            catch (Exception e)
            {
                LogFile.Instance.Exception(e);
                return null;
            }
        }

        private class AuthResponse
        {
            public string authToken { get; set; }
        }

        /// <summary>
        /// Success needs the POST to succeed and the reply to deserialize into an object. An empty
        /// body makes DeserializeObject return null, and the member access below then throws,
        /// giving 100. A reply without authToken still returns 0 and stores null.
        /// </summary>
        public static int CallApi(string url, string json)
        {
            try
            {
                LogFile.Instance.Info("WebService.CallApi");

                byte[] bytes = Encoding.UTF8.GetBytes(json);

                // Now send the JSON to the server via WebRequest.
                WebRequest req = WebRequest.Create(url);
                req.ContentType = "text/json; charset=utf-8";
                req.Method = "POST";
                req.ContentLength = bytes.Length;
                System.IO.Stream writeReq = req.GetRequestStream();
                writeReq.Write(bytes, 0, bytes.Length);
                writeReq.Close();

                // Process the response for the body
                StreamReader reader2 = new StreamReader(req.GetResponse().GetResponseStream());
                string s = reader2.ReadToEnd();
                reader2.Close();

                LogFile.Instance.Info("WebService.CallApi got " + s.Length + " bytes");

                // De-serialize to get the token
                AuthResponse response = JsonConvert.DeserializeObject<AuthResponse>(s);
                string token = response.authToken;

                // Save the token
                AppSettings.Instance.ConnectToken = token;

                return 0;
            }
            catch (Exception e)
            {
                LogFile.Instance.Exception(e);

                // Every other failure maps to 100, including timeouts, name resolution errors and
                // JSON parse errors. PageSetup passes that value to Misc.ErrorMessageForCode.
                if (e is WebException)
                {
                    // An HTTP error response from the server is reported as 'not found'
                    WebException we = (WebException)e;
                    if (we.Status == System.Net.WebExceptionStatus.ProtocolError && we.Response is HttpWebResponse)
                    {
                        return 404;
                    }
                }

                return 100;
            }
        }

        private class TrustAllCertificatePolicy : ICertificatePolicy
        {
            public TrustAllCertificatePolicy() { }

            public bool CheckValidationResult(ServicePoint sp, System.Security.Cryptography.X509Certificates.X509Certificate cert, WebRequest req, int problem)
            {
                return true;
            }
        }

        /// <summary>
        /// Child order follows append order: authentication, command, then packet, and inside
        /// packet the device element comes before application. The returned InnerXml still carries
        /// the declaration, which CallService removes before sending.
        /// </summary>
        public static string CreateRequestXml(string commandName, string commandType, string email, string password, string nickname, string token)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><jobClockNET></jobClockNET>");
            XmlElement root = doc.DocumentElement;

            root.AppendChild(WebService.CreateNodeAuthentication(doc, email, password, token));
            root.AppendChild(WebService.CreateNodeCommand(doc, commandName, commandType));

            XmlElement nodePacket = CreateNodePacket(doc);
            root.AppendChild(nodePacket);

            nodePacket.AppendChild(Common.Utils.CreatePacketDeviceElement(doc, nickname));
            nodePacket.AppendChild(WebService.CreateNodeApplication(doc));

            return doc.InnerXml;
        }

        public static XmlElement CreateNodePacket(XmlDocument doc)
        {
            XmlElement nodePacket = doc.CreateElement("packet");
            nodePacket.SetAttribute("validation", string.Empty); // Not currently used
            nodePacket.SetAttribute("validationType", "0"); // Not currently used
            nodePacket.SetAttribute("createdDate", FormatDateTimeForXml(DateTime.UtcNow));
            return nodePacket;
        }

        public static XmlElement CreateNodeApplication(XmlDocument doc)
        {
            XmlElement nodeApplication = doc.CreateElement("application");
            nodeApplication.SetAttribute("schemaID", "100");
            Utils.AddElement(doc, nodeApplication, "name", "Sync Center");
            Utils.AddElement(doc, nodeApplication, "version", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
            return nodeApplication;
        }

        /// <summary>
        /// With a token, deviceID is sent and email and password are present but empty. Without
        /// one, only email and password are sent, and no deviceID element exists.
        /// </summary>
        public static XmlElement CreateNodeAuthentication(XmlDocument doc, string email, string password, string token)
        {
            XmlElement nodeAuthentication = doc.CreateElement("authentication");
            nodeAuthentication.SetAttribute("schemaID", "100");

            if (token != null)
            {
                Utils.AddElement(doc, nodeAuthentication, "deviceID", token);
                Utils.AddElement(doc, nodeAuthentication, "email", string.Empty);
                Utils.AddElement(doc, nodeAuthentication, "password", string.Empty);
            }
            else
            {
                Utils.AddElement(doc, nodeAuthentication, "email", email);
                Utils.AddElement(doc, nodeAuthentication, "password", password);
            }

            return nodeAuthentication;
        }

        public static XmlElement CreateNodeCommand(XmlDocument doc, String method, String type)
        {
            XmlElement nodeCommand = doc.CreateElement("command");
            nodeCommand.SetAttribute("schemaID", "100");
            nodeCommand.SetAttribute("method", method);
            nodeCommand.SetAttribute("type", type);

            return nodeCommand;
        }

        /// <summary>
        /// Maps a server index to the SOAP endpoint. 1 and 2 are separate hosts; 3 and any other
        /// value, including 0, share the last one.
        /// </summary>
        public static string GetUrlForServer(int server)
        {
            switch (server)
            {
                case 1:
                    return "https://services.test.eltario.net/share/connect.asmx";
                case 2:
                    return "http://services.dev.eltario.net/share/connect.asmx";
                case 3:
                default:
                    return "https://services.eltario.net/share/connect.asmx";
            }
        }

        /// <summary>
        /// Fixed-width fields with no fraction and no zone suffix, so month 3, day 9 and hour 7
        /// come out as 03, 09 and 07. CreateNodePacket passes UTC time here.
        /// </summary>
        public static String FormatDateTimeForXml(DateTime dt)
        {
            return String.Format("{0:D4}-{1:D2}-{2:D2}T{3:D2}:{4:D2}:{5:D2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        /// <summary>
        /// Date-only form of the same layout, padded the same way.
        /// </summary>
        public static string FormatDateForXml(DateTime dt)
        {
            return String.Format("{0:D4}-{1:D2}-{2:D2}", dt.Year, dt.Month, dt.Day);
        }
    }
}
