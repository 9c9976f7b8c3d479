// Stand-in for JobClockNET.Client.Services.JobClockDotNetConnectorVerTwo: posts a request packet to the URL of the
// settings and keeps the reply.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace JobClockNET.Client.Services
{
	public class JobClockDotNetConnectorVerTwo
	{
		/// <summary>The reply's body after a successful WriteFile.</summary>
		public string Response { get; private set; }

		/// <summary>
		/// Posts the packet as UTF-8 XML. Returns false when the URL is empty, the server can't be reached or
		/// answers with an error status.
		/// </summary>
		public bool WriteFile(JobClockDotNetTempSettings settings, string packet)
		{
			Response = null;
			if (string.IsNullOrEmpty(settings.URL))
				return false;
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(settings.URL);
				request.Method = "POST";
				request.ContentType = "text/xml; charset=utf-8";
				byte[] body = Encoding.UTF8.GetBytes(packet);
				request.ContentLength = body.Length;
				using (Stream s = request.GetRequestStream())
					s.Write(body, 0, body.Length);
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
					Response = reader.ReadToEnd();
				return true;
			}
			catch (WebException)
			{
				return false;
			}
		}
	}
}
