using System.Net;

namespace SyncCenter
{
	public static class HttpUtil
	{
		/// <summary>
		/// Form encoding (spaces become '+'), for URL paths and application/x-www-form-urlencoded bodies.
		/// </summary>
		public static string UrlEncode(string value)
		{
			return WebUtility.UrlEncode(value);
		}
	}
}
