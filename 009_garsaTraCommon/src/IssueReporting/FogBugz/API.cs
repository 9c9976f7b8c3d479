/*
 * Talks to the issue tracker in three steps that share this object's state: CheckAPI stores the
 * API page name from api.xml, Login stores a token, and Submit posts a command with that token and
 * keeps the reply's message. CheckAPI has to succeed first, because Login and Submit build their
 * address from the stored page name. Every reply is parsed into an XmlDocument by Request. Only
 * CheckAPI catches failures; the others pass network and parsing errors to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;

namespace garsaTra.Common.IssueReporting.FogBugz
{
    /// <summary>
    /// Client of the issue tracker's XML API at SystemSettings.FogBugzURL: api.xml names the API page and
    /// its versions, cmd=logon returns a token, cmd=new (a multipart form built by Command.ToHTTP) returns
    /// the case number and the tracker's message for the customer.
    /// </summary>
    public class API : IDisposable
    {
        /// <summary>
        /// CheckAPI compares this with the server's range: a server reporting minversion 7 and
        /// version 9 gives Installed, and one reporting 9 to 10 gives NotCompatible.
        /// </summary>
        private const int SupportedVersion = 8;
        private string _apiPage = string.Empty;
        private string _token = string.Empty;
        private string _scoutMessage = string.Empty;

        public string ScoutMessage
        {
            get { return _scoutMessage; }
        }

        private static string BaseURL
        {
            get
            {
                // A missing setting counts as empty. The slash is added so that "api.xml" and the
                // page name join as a new path segment instead of running into the last one.
                string url = (SystemSettings.FogBugzURL ?? string.Empty).Trim();
                if (url.Length > 0 && !url.EndsWith("/"))
                    url += "/";
                return url;
            }
        }

        public APIStatus CheckAPI()
        {
            if (BaseURL.Length == 0)
                return APIStatus.NotInstalled;
            try
            {
                XmlDocument response = Request(WebRequest.Create(BaseURL + "api.xml"));
                // A missing node makes InnerText throw, and non-numeric text makes int.Parse
                // throw; both end in the catch below and return NotInstalled.
                int version = int.Parse(response.SelectSingleNode("/response/version").InnerText);
                int minVersion = int.Parse(response.SelectSingleNode("/response/minversion").InnerText);
                _apiPage = response.SelectSingleNode("/response/url").InnerText;
                // The API is usable when this client's version lies between the server's oldest and newest.
                return (minVersion <= SupportedVersion && SupportedVersion <= version) ? APIStatus.Installed : APIStatus.NotCompatible;
            }
            catch (Exception ex)
            {
                Logging.Log.Warning("FogBugz API not reachable: {0}", ex.Message);
                return APIStatus.NotInstalled;
            }
        }

        public bool Login(string email, string password)
        {
            // The query follows the page name directly, with no separator added here. Both
            // credentials are escaped so that an '&' or '=' in them stays inside its value.
            XmlDocument response = Request(WebRequest.Create(string.Format("{0}{1}cmd=logon&email={2}&password={3}",
                BaseURL, _apiPage, Uri.EscapeDataString(email), Uri.EscapeDataString(password))));
            XmlNode token = response.SelectSingleNode("/response/token");
            // An error reply has no token node, so the token is left empty and Login returns
            // false.
            _token = token == null ? string.Empty : token.InnerText;
            return _token.Length > 0;
        }

        /// <summary>
        /// Posts the command and returns the case number, or 0 when the tracker answers with an error.
        /// </summary>
        public int Submit(Command command)
        {
            // This one boundary string separates the parts, closes the body and goes into
            // ContentType, so all three must use the same value.
            string boundry = "----------" + DateTime.Now.Ticks.ToString("x");
            List<byte[]> values = command.ToHTTP(boundry);
            values.AddRange(command.AddNameValue(boundry, "token", _token));
            values.Add(System.Text.Encoding.ASCII.GetBytes("--" + boundry + "--\r\n"));

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BaseURL + _apiPage);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundry;
            using (Stream stream = request.GetRequestStream())
            {
                foreach (byte[] value in values)
                    stream.Write(value, 0, value.Length);
            }

            XmlDocument response = Request(request);
            // When there is no case element, as in an error reply, CaseNumber becomes 0 and the
            // message is empty. With ixBug="123", CaseNumber becomes 123.
            XmlNode bug = response.SelectSingleNode("/response/case/@ixBug");
            XmlNode message = response.SelectSingleNode("/response/case/sScoutMessage");
            _scoutMessage = message == null ? string.Empty : message.InnerText;
            command.CaseNumber = bug == null ? 0 : int.Parse(bug.Value);
            return command.CaseNumber;
        }

        private static XmlDocument Request(WebRequest request)
        {
            XmlDocument document = new XmlDocument();
            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                document.Load(stream);
            }
            return document;
        }

        public void Dispose()
        {
            // Only the token is cleared, so a later Submit sends an empty token.
            _token = string.Empty;
        }
    }
}
