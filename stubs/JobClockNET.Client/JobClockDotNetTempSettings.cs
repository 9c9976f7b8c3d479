// Stand-in for JobClockNET.Client.JobClockDotNetTempSettings: the service URL and the credentials of one call.
namespace JobClockNET.Client
{
	public class JobClockDotNetTempSettings
	{
		public JobClockDotNetTempSettings(string url, string userName, string password)
		{
			URL = url;
			UserName = userName;
			Password = password;
		}

		public string URL { get; private set; }

		public string UserName { get; private set; }

		public string Password { get; private set; }

		/// <summary>
		/// Keeps the URL given here instead of one set by the service. This stand-in always posts to URL.
		/// </summary>
		public bool IgnoreSetServiceURI { get; set; }
	}
}
