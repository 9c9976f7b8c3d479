using System;

namespace SyncCenter
{
	/// <summary>
	/// Usage events (category, action, label and an optional value). No statistics service is
	/// called: each event is written to the SyncCenter log.
	/// </summary>
	public class AnalyticsHelper
	{
		private static readonly AnalyticsHelper _instance = new AnalyticsHelper();

		public static AnalyticsHelper Instance
		{
			get { return _instance; }
		}

		public void TrackEventAsync(string category, string action, string label, int? value = null)
		{
			LogFile.Instance.Info(String.Format("Analytics: {0},{1},{2}{3}", category, action, label, value.HasValue ? "," + value.Value : ""));
		}
	}
}
