// Stand-in for the sync server that the mobile program talks to: the SOAP 1.1 SyncXml call posted to
// share/connect.asmx and the update files beside it (Version.xml and the cab it names), on 127.0.0.1. The device's
// jobClockNET request is answered by its command: "Activity" packets are kept (in memory and as files
// under <data>/Activity); "Refresh" gets a packet built from the section files in the data folder
// (employees.xml, sites.xml, activities.xml, equipment.xml, groups.xml, settings.xml and any other
// section a test gives), copied in as they stand. It grants nothing of its own: no licences, no modes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace SyncGatewayServer
{
    public class GatewayServer : IDisposable
    {
        /// <summary>The packet sections, in the order the refresh carries them.</summary>
        public static readonly string[] Sections =
        {
            "settings", "daylightSavingsTime", "security", "activities", "sites", "employees", "equipment", "groups", "system"
        };

        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://services.timesync.example/";

        private readonly HttpListener _listener = new HttpListener();
        private readonly List<XElement> _activity = new List<XElement>();
        private DateTime _lastPacketDate = DateTime.MinValue;

        /// <summary>prefix such as "http://127.0.0.1:8082/"; dataFolder holds the section files.</summary>
        public GatewayServer(string prefix, string dataFolder)
        {
            Prefix = prefix;
            DataFolder = dataFolder;
            _listener.Prefixes.Add(prefix);
        }

        public string Prefix { get; private set; }
        public string DataFolder { get; set; }

        /// <summary>The URL that the device's custom server setting names.</summary>
        public string ServiceUrl
        {
            get { return Prefix + "share/connect.asmx"; }
        }

        /// <summary>Every jobClockNET activity packet received, oldest first.</summary>
        public IList<XElement> Activity
        {
            get { lock (_activity) return _activity.ToList(); }
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return; // listener closed
            }
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (context.Request.HttpMethod == "GET" && path.StartsWith("/share/", StringComparison.OrdinalIgnoreCase))
                    ServeFile(context.Response, Path.Combine(DataFolder, Path.GetFileName(path)));
                else if (context.Request.HttpMethod == "POST" && path.EndsWith("/connect.asmx", StringComparison.OrdinalIgnoreCase))
                    Write(context.Response, 200, HandleSoap(context.Request));
                else
                    Write(context.Response, 404, "Not found");
            }
            catch (Exception ex)
            {
                Write(context.Response, 500, ex.Message);
            }
        }

        private string HandleSoap(HttpListenerRequest request)
        {
            XDocument envelope;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                envelope = XDocument.Parse(reader.ReadToEnd());
            XElement xml = envelope.Descendants(Service + "SyncXml").Elements(Service + "Xml").FirstOrDefault();
            XElement jobClockNet = xml == null ? null : xml.Elements().FirstOrDefault(e => e.Name.LocalName == "jobClockNET");
            string result;
            if (jobClockNet == null)
                result = Reply(Message("error", 103, "No jobClockNET request"));
            else
                result = HandleRequest(jobClockNet);
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<soap:Envelope xmlns:soap=\"" + Soap + "\"><soap:Body>" +
                "<SyncXmlResponse xmlns=\"" + Service + "\"><SyncXmlResult>" + result + "</SyncXmlResult></SyncXmlResponse>" +
                "</soap:Body></soap:Envelope>";
        }

        private string HandleRequest(XElement request)
        {
            request = Strip(request);
            XElement command = request.Element("command");
            XElement authentication = request.Element("authentication");
            if (authentication == null || string.IsNullOrEmpty((string)authentication.Element("email")) ||
                string.IsNullOrEmpty((string)authentication.Element("password")))
                return Reply(Message("error", 200, "Email or password missing"));

            string method = command == null ? null : (string)command.Attribute("method");
            switch (method)
            {
                case "Activity":
                    lock (_activity)
                    {
                        _activity.Add(request);
                        string folder = Path.Combine(DataFolder, "Activity");
                        Directory.CreateDirectory(folder);
                        request.Save(Path.Combine(folder, _activity.Count + ".xml"));
                    }
                    return Reply("");
                case "Refresh":
                    return Reply(Packet());
                case "Authenticate":
                    return Reply("");
                default:
                    return Reply(Message("error", 201, "Unknown command " + method));
            }
        }

        /// <summary>The refresh packet: every section file of the data folder, as it stands.</summary>
        private string Packet()
        {
            StringBuilder sb = new StringBuilder();
            DateTime created;
            lock (_activity)
            {
                // The device ignores a packet whose createdDate equals its last refresh date, and the
                // date has whole seconds, so each packet is dated at least a second after the last.
                created = DateTime.Now;
                created = created.AddTicks(-(created.Ticks % TimeSpan.TicksPerSecond));
                if (created <= _lastPacketDate)
                    created = _lastPacketDate.AddSeconds(1);
                _lastPacketDate = created;
            }
            sb.AppendFormat("<packet schemaID=\"100\" createdDate=\"{0:yyyy-MM-ddTHH:mm:ss}\">", created);
            foreach (string section in Sections)
            {
                string file = Path.Combine(DataFolder, section + ".xml");
                if (File.Exists(file))
                    sb.Append(File.ReadAllText(file).Trim());
            }
            sb.Append("</packet>");
            return sb.ToString();
        }

        private static string Reply(string content)
        {
            return "<jobClockNET schemaID=\"100\">" + content + "</jobClockNET>";
        }

        private static string Message(string type, int code, string text)
        {
            return string.Format("<messages><message type=\"{0}\" code=\"{1}\">{2}</message></messages>",
                type, code, System.Security.SecurityElement.Escape(text));
        }

        /// <summary>The request without namespaces (the SOAP body's default namespace).</summary>
        private static XElement Strip(XElement element)
        {
            return new XElement(element.Name.LocalName,
                element.Attributes().Where(a => !a.IsNamespaceDeclaration).Select(a => new XAttribute(a.Name.LocalName, a.Value)),
                element.Nodes().Select(n => n is XElement ? Strip((XElement)n) : n));
        }

        private static void ServeFile(HttpListenerResponse response, string file)
        {
            if (File.Exists(file))
                Write(response, 200, File.ReadAllBytes(file), file.EndsWith(".xml") ? "text/xml" : "application/octet-stream");
            else
                Write(response, 404, "Not found");
        }

        private static void Write(HttpListenerResponse response, int status, string text)
        {
            Write(response, status, Encoding.UTF8.GetBytes(text), "text/xml; charset=utf-8");
        }

        private static void Write(HttpListenerResponse response, int status, byte[] bytes, string contentType)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }

    public static class Program
    {
        /// <summary>Usage: SyncGatewayServer.exe [port] [data folder] (default 8082, the current folder);
        /// serves http://127.0.0.1:port/ until Enter (or, with no input left, until the process is ended).</summary>
        public static void Main(string[] args)
        {
            string prefix = string.Format("http://127.0.0.1:{0}/", args.Length > 0 ? args[0] : "8082");
            string data = Path.GetFullPath(args.Length > 1 ? args[1] : ".");
            using (GatewayServer server = new GatewayServer(prefix, data))
            {
                server.Start();
                Console.WriteLine("Sync server stand-in at {0} with data from {1}; Enter stops it.", server.ServiceUrl, data);
                if (Console.ReadLine() == null) // input ended (started with &): serve until the process is ended
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
                Console.WriteLine("{0} activity packets received.", server.Activity.Count);
            }
        }
    }
}
