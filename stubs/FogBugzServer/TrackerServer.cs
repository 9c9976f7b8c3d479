// Stand-in for the issue tracker server: its XML API on 127.0.0.1 (api.xml, cmd=logon, cmd=new with a
// multipart form). Each report is recorded as a case; a report whose sScoutDescription matches an open case
// is added to that case as another occurrence, and the case number is returned with the scout message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace FogBugzServer
{
    public class TrackerCase
    {
        public int Number { get; set; }
        public int Occurrences { get; set; }
        public Dictionary<string, string> Fields { get; set; }
    }

    public class TrackerServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly List<TrackerCase> _cases = new List<TrackerCase>();

        /// <summary>prefix such as "http://127.0.0.1:8081/".</summary>
        public TrackerServer(string prefix)
        {
            Prefix = prefix;
            ScoutMessage = "Thank you for your report.";
            _listener.Prefixes.Add(prefix);
        }

        public string Prefix { get; private set; }
        public string ScoutMessage { get; set; }

        public IList<TrackerCase> Cases
        {
            get { lock (_cases) return _cases.ToList(); }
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
            XElement response;
            try
            {
                response = Handle(context.Request);
            }
            catch (Exception ex)
            {
                response = Error(0, ex.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + response);
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private XElement Handle(HttpListenerRequest request)
        {
            // api.xml answers with a fixed version 8, minversion 1 and url here, whereas a real
            // FogBugz server reports the values of its own API.
            if (request.Url.AbsolutePath.EndsWith("/api.xml"))
                return new XElement("response", new XElement("version", 8), new XElement("minversion", 1), new XElement("url", "api.asp?"));

            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string key in request.QueryString.AllKeys.Where(k => k != null))
                fields[key] = request.QueryString[key];
            if (request.HttpMethod == "POST" && request.ContentType != null && request.ContentType.StartsWith("multipart/form-data"))
                ReadMultipart(request, fields);

            string cmd;
            fields.TryGetValue("cmd", out cmd);
            // Any logon request gets a fresh token here, with no email or password checked,
            // whereas FogBugz answers a logon with wrong credentials with an error and no token.
            if (cmd == "logon")
            {
                string token = Guid.NewGuid().ToString("N");
                lock (_tokens) _tokens.Add(token);
                return new XElement("response", new XElement("token", token));
            }
            if (cmd == "new")
            {
                string token;
                fields.TryGetValue("token", out token);
                lock (_tokens)
                    if (token == null || !_tokens.Contains(token))
                        return Error(3, "Not logged on");
                TrackerCase found;
                lock (_cases)
                {
                    string description;
                    fields.TryGetValue("sScoutDescription", out description);
                    found = _cases.FirstOrDefault(c => c.Fields.ContainsKey("sScoutDescription") && c.Fields["sScoutDescription"] == description);
                    if (found == null)
                    {
                        found = new TrackerCase { Number = _cases.Count + 1, Fields = fields };
                        _cases.Add(found);
                    }
                    found.Occurrences++;
                }
                return new XElement("response", new XElement("case", new XAttribute("ixBug", found.Number), new XElement("sScoutMessage", ScoutMessage)));
            }
            return Error(1, "Unknown command");
        }

        private static XElement Error(int code, string message)
        {
            return new XElement("response", new XElement("error", new XAttribute("code", code), message));
        }

        /// <summary>Text parts go to fields; file parts (those with a filename) are not kept.</summary>
        private static void ReadMultipart(HttpListenerRequest request, Dictionary<string, string> fields)
        {
            string boundary = "--" + request.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            // Latin-1 maps each byte to one char, so offsets in the text are offsets in the body.
            string text = Encoding.GetEncoding(28591).GetString(body);
            foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headerEnd < 0)
                    continue;
                string headers = part.Substring(0, headerEnd);
                string content = part.Substring(headerEnd + 4);
                if (content.EndsWith("\r\n"))
                    content = content.Substring(0, content.Length - 2);
                string name = Attribute(headers, "name");
                if (name != null && Attribute(headers, "filename") == null)
                    fields[name] = Encoding.UTF8.GetString(Encoding.GetEncoding(28591).GetBytes(content));
            }
        }

        private static string Attribute(string headers, string attribute)
        {
            string marker = " " + attribute + "=\"";
            int start = headers.IndexOf(marker, StringComparison.Ordinal);
            if (start < 0)
                return null;
            start += marker.Length;
            return headers.Substring(start, headers.IndexOf('"', start) - start);
        }
    }

    public static class Program
    {
        /// <summary>Usage: FogBugzServer.exe [port] (default 8081); serves http://127.0.0.1:port/ until Enter (or, with no input left, until the process is ended).</summary>
        public static void Main(string[] args)
        {
            string prefix = string.Format("http://127.0.0.1:{0}/", args.Length > 0 ? args[0] : "8081");
            using (TrackerServer server = new TrackerServer(prefix))
            {
                server.Start();
                Console.WriteLine("Issue tracker stand-in at {0} (appSetting fogbugz); Enter stops it.", prefix);
                if (Console.ReadLine() == null) // input ended (started with &): serve until the process is ended
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
                foreach (TrackerCase c in server.Cases)
                    Console.WriteLine("Case {0} x{1}: {2}", c.Number, c.Occurrences, c.Fields.ContainsKey("sTitle") ? c.Fields["sTitle"] : "");
            }
        }
    }
}
