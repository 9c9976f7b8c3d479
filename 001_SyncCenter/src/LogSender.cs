/*
 * Posts a problem report to a bug-tracking endpoint as a URL-encoded form and turns the server's
 * reply into a message for the user. The report carries the configured gateway username, a short
 * device summary and the end of the log file. Send does the network work synchronously. On network
 * or parse errors it returns a message string instead of throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace SyncCenter
{
	public class LogSender
	{
		public LogSender()
		{
		}
		
		string GetEmail()
		{
			string email = AppSettings.Instance.GatewayUsername;
			// A missing or empty username becomes the placeholder, which GetDeviceSummary also
			// checks to leave out the user search line.
			if (email == null || email.Length == 0)
				email = "UnknownUser";
			return email;
		}

		StringBuilder GetDeviceSummary()
		{
			string email = GetEmail();

			// Create device summary
			StringBuilder deviceSummary = new StringBuilder();
			deviceSummary.Append(String.Format("Email: {0}\r\n", email));
			if (email != "UnknownUser")
				deviceSummary.Append(String.Format("https://admin.example/CompanyUserSearch.aspx?email={0}\r\n", email));
			deviceSummary.Append(String.Format("Locale: {0}\r\n", System.Globalization.CultureInfo.CurrentCulture.EnglishName));
			deviceSummary.Append(String.Format("Timezone: {0}\r\n", TimeZone.CurrentTimeZone.StandardName));
			return deviceSummary;
		}

		public string Send()
		{
			string result = null;
			
			// Get the log
			StringBuilder logFile = new StringBuilder(new string(LogFile.Instance.GetEndOfLog(20480)));
			if (logFile == null)
				logFile = new StringBuilder("Failed to read log");
			
			Stream requestStream = null;
			Stream responseStream = null;
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://bugs.example/scoutSubmit.asp");
				request.Timeout = 10*1000; // 10 seconds
				request.AllowWriteStreamBuffering = false;
				request.ContentType = "application/x-www-form-urlencoded";
				request.Method = "POST";
				
				StringBuilder postData = new StringBuilder();
				postData.Append("ScoutUserName=Issue");
				postData.Append(String.Format("&ScoutProject={0}", HttpUtil.UrlEncode("Sync Center")));
				postData.Append("&ScoutArea=LogReports");
				postData.Append(String.Format("&Description={0}", HttpUtil.UrlEncode(GetEmail())));
				postData.Append("&ForceNewBug=1");
				
				postData.Append("&Extra=");
				StringBuilder extraInfo = GetDeviceSummary();
				extraInfo.Append("Log:\r\n");
				extraInfo.Append(logFile);
				postData.Append(HttpUtil.UrlEncode(extraInfo.ToString()));
				
				byte[] byteArray = Encoding.ASCII.GetBytes(postData.ToString());
				// With AllowWriteStreamBuffering off, ContentLength has to hold the exact byte
				// count before GetRequestStream is called.
				request.ContentLength = byteArray.Length;
				
				// Write to the request (send data to server)
				requestStream = request.GetRequestStream();
				requestStream.Write(byteArray, 0, byteArray.Length);
				requestStream.Close();
				
				// Get response and parse result
				string response = null;
				using (HttpWebResponse webResponse = request.GetResponse() as System.Net.HttpWebResponse)
				{
					responseStream = webResponse.GetResponseStream();
					using (StreamReader reader = new StreamReader(responseStream))
					{
						response = reader.ReadToEnd();
						reader.Close();
					}
					responseStream.Close();
					webResponse.Close();
				}

				// Reached only when the request and the read succeed; any exception jumps to the
				// catch and yields the connection message instead.
				result = ParseXml(response);
			}
			catch (Exception e)
			{
				LogFile.Instance.Exception(e);
				result = "Logs not sent. Unable to connect.";
			}
			finally
			{
				if (requestStream != null)
					requestStream.Close();
				if (responseStream != null)
					responseStream.Close();
			}
			return result;
		}

		/// <summary>
		/// Takes the text between &lt;Success&gt; and &lt;/Success&gt; as a case number: for
		/// "&lt;Success&gt;1234&lt;/Success&gt;" startIdx is 9 and endIdx 13, so the reply names
		/// case 1234. A number that fails to parse stays 0 and gives the plain success message; a
		/// null reply gives the could-not-be-parsed message.
		/// </summary>
		string ParseXml(string xml)
		{
			if (xml != null)
			{
				int caseTagIdx = xml.IndexOf("<Success>");
				int startIdx = caseTagIdx + "<Success>".Length;
				int endIdx = xml.IndexOf("</Success>");
				if (startIdx >= 0 && endIdx >= 0)
				{
					int caseNumber = 0;
					try
					{
						caseNumber = Int32.Parse(xml.Substring(startIdx, endIdx - startIdx));
					}
					catch (Exception e)
					{
						LogFile.Instance.Exception(e);
					}
					LogFile.Instance.Info("SentLog: case " + caseNumber);
					if (caseNumber > 0)
						return "Log sent successfully, your case number is " + caseNumber;
					return "Log sent successfully";
				}
			}
			return "Logs not sent. Response from server could not be parsed.";
		}
	}
}
