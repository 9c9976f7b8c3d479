/*
 * Builds the XML request bodies the app sends, as plain strings, for an activity upload and for a
 * refresh request. Both wrap a command element, an authentication element and a packet element in
 * a jobClockNET root. The packet holds a UTC creation stamp, a device description and an
 * application description. For an upload, known events and field notes are gathered first; they
 * fill shared lists of referenced employees, jobsites, activities and equipment, which later steps
 * serialize, and item counts are written into the caller's SyncCounts. Settings and device values
 * are read at each call.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using garsaTra.CF.Data;
using garsaTra.CF.Util;

namespace RalsaTix.Net
{
    class RequestWriter
    {
		/// <summary>
		/// The email and password go through FormatXml.EncodeValue before insertion; the
		/// surrounding tags are fixed text.
		/// </summary>
		public static string GetAuthenticationXml(string email, string password)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<authentication schemaID=\"100\">");

			sb.Append(String.Format("<email>{0}</email>", FormatXml.EncodeValue(email)));
			sb.Append(String.Format("<password>{0}</password>", FormatXml.EncodeValue(password)));

			sb.Append("</authentication>");
			return sb.ToString();
		}

		/// <summary>
		/// Reads the stored credentials from AppSettings on every call, so both request builders
		/// use whatever is current at build time.
		/// </summary>
		public static string GetAuthenticationXml()
		{
			return GetAuthenticationXml(AppSettings.Instance.Email, AppSettings.Instance.Password);
		}

		/// <summary>
		/// Each command element is self-closing and differs from the others only in its method and
		/// type attributes.
		/// </summary>
		private static string GetCommandActivityXml()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<command ");
			sb.Append("schemaID=\"100\" ");
			sb.Append("method=\"Activity\" ");
			sb.Append("type=\"set\" ");
			sb.Append("/>");

			return sb.ToString();
		}

		private static string GetCommandGetRefreshXml()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<command ");
			sb.Append("schemaID=\"100\" ");
			sb.Append("method=\"Refresh\" ");
			sb.Append("type=\"get\" ");
			sb.Append("/>");

			return sb.ToString();
		}

		public static string GetCommandAuthenticateXml()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<command ");
			sb.Append("schemaID=\"100\" ");
			sb.Append("method=\"Authenticate\" ");
			sb.Append("type=\"get\" ");
			sb.Append("/>");

			return sb.ToString();
		}

		/// <summary>
		/// Two timestamps go on the device element: the last refresh date from settings and the
		/// current UTC time, both through FormatXml.FormatDateTime.
		/// </summary>
		private static string GetDeviceXml()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<device ");
			sb.Append("schemaID=\"100\" ");
			sb.Append("type=\"WindowsMobile\" ");
			sb.Append(String.Format("lastRefreshDate=\"{0}\" ", FormatXml.FormatDateTime(AppSettings.Instance.LastRefreshDate)));
			sb.Append(String.Format("currentDate=\"{0}\" ", FormatXml.FormatDateTime(DateTime.UtcNow)));
			sb.Append(">");

			sb.Append("<deviceID>");
			sb.Append(FormatXml.EncodeValue(DeviceSupport.GetDeviceID()));
			sb.Append("</deviceID>");

			sb.Append("<name>");
			sb.Append(FormatXml.EncodeValue(AppSettings.Instance.DeviceNickname));
			sb.Append("</name>");

			sb.Append("<operatingSystem ");
			sb.Append("version=\"");
			// The closing quote and '>' of the version attribute are written in the same call. For
			// example, version 5.2.1235 gives <operatingSystem version="5.2.1235"> followed by the
			// platform name as text.
			sb.Append(String.Format("{0}\">", FormatXml.EncodeValue(Environment.OSVersion.Version.ToString())));
			sb.Append(FormatXml.EncodeValue(DeviceSupport.GetPlatformName()));
			sb.Append("</operatingSystem>");

			sb.Append("<resolution>");
			// Width by height of the primary screen, for example 240x320; numbers need no
			// encoding.
			sb.Append(String.Format("{0}x{1}", Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height));
			sb.Append("</resolution>");

			sb.Append("<dpi>");
			sb.Append(AppSettings.Instance.ApplicationDpi);
			sb.Append("</dpi>");

			sb.Append("<locale>");
			sb.Append(FormatXml.EncodeValue(CultureInfo.CurrentCulture.EnglishName));
			sb.Append("</locale>");

			sb.Append("<model>");
			sb.Append(FormatXml.EncodeValue(DeviceSupport.GetOemInfo()));
			sb.Append("</model>");

			sb.Append("</device>");

			return sb.ToString();
		}

		private static string GetApplicationXml()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<application schemaID=\"100\">");
			sb.Append("<name>RalsaTix for Windows Mobile</name>");
			sb.Append(String.Format("<version>{0}</version>", AppSettings.Instance.ApplicationVersion));
			sb.Append("</application>");

			return sb.ToString();
		}

		private static string GetPacketValidationAttribute()
		{
			return "validation=\"\" validationType=\"0\"";
		}


        /// <summary>
        /// The packet contents are assembled first. The envelope is added only if something was
        /// gathered, so callers get null when there is nothing to send.
        /// </summary>
        public static StringBuilder GetActivityXml(bool sendEvents, bool sendFieldNotes, SyncCounts sendCounts)
        {
            StringBuilder packetContents = new StringBuilder();
            // These lists are filled by the known-event and field-note calls and read by the
            // employee, jobsite, activity and equipment calls below. That order must stay, or
            // referenced records would be missing.
            ArrayList employees = new ArrayList();
            ArrayList jobsites = new ArrayList();
            ArrayList activities = new ArrayList();
            ArrayList equipments = new ArrayList();

			if (sendEvents) {

				int count;
				string keResult = KnownEvent.GetKnownEventsToSendXml(AppSettings.Instance.ApplicationVersion, AppSettings.Instance.DeviceNickname, employees, jobsites, activities, equipments, out count);
				int sessionCount, eventCount;
				string sessionResult = Session.GetSessionsToSendXml(AppSettings.Instance.ApplicationVersion, AppSettings.Instance.DeviceNickname, out sessionCount, out eventCount);
				// Known events and sessions share one sessions element, which is emitted only when
				// at least one of them returned text.
				if (keResult != null || sessionResult != null) {
					packetContents.Append("<sessions schemaID=\"100\">");
					if (keResult != null) {
						packetContents.Append(keResult.ToString());
						// A count is set only when its result is non-null, so otherwise that
						// SyncCounts field keeps its earlier value.
						sendCounts.KnownEvent = count;
					}
					if (sessionResult != null) {
						packetContents.Append(sessionResult.ToString());
						sendCounts.Session = sessionCount;
						sendCounts.RawEvent = eventCount;
					}
					packetContents.Append("</sessions>");
				}
			}

			if (sendFieldNotes) {

				int count;
				string result = FieldNote.GetFieldNotesToSendXml(employees, jobsites, activities, equipments, out count);
				if (result != null) {
					packetContents.Append(result.ToString());
					sendCounts.FieldNote = count;
				}
			}

			// Related records are sent only with events or field notes, since only those steps
			// fill the lists.
			if (sendEvents ||sendFieldNotes) {
				// Counters start at zero because they are passed by ref.
				int employeeCountOut = 0, keytabCountOut = 0;
				string employeeResult = Employee.GetEmployeesToSendXml(employees, ref employeeCountOut, ref keytabCountOut);
				if (employeeResult != null) {
					packetContents.Append(employeeResult.ToString());
					sendCounts.Employee = employeeCountOut;
					sendCounts.KeytabAssignment = keytabCountOut;
				}
				int jobsiteCountOut = 0, jobclockCountOut = 0;
				string jobsiteResult = Jobsite.GetJobsitesToSendXml(jobsites, ref jobsiteCountOut, ref jobclockCountOut);
				if (jobsiteResult != null) {
					packetContents.Append(jobsiteResult.ToString());
					sendCounts.Jobsite = jobsiteCountOut;
					sendCounts.JobClockAssignment = jobclockCountOut;
				}
				int activityCountOut = 0;
				string activityResult = Activity.GetActivitiesToSendXml(activities, ref activityCountOut);
				if (activityResult != null) {
					packetContents.Append(activityResult.ToString());
					sendCounts.Activity = activityCountOut;
				}
				int equipmentCountOut = 0;
				string equipmentResult = Equipment.GetEquipmentsToSendXml(equipments, ref equipmentCountOut);
				if (equipmentResult != null) {
					packetContents.Append(equipmentResult.ToString());
					sendCounts.Equipment = equipmentCountOut;
				}
			}

			// Usage stats are added whatever the flags are, so a packet can be built even when
			// both flags are false.
			string usageStatsResult = UsageStat.Instance.ToXml();
			if (usageStatsResult != null) {
				packetContents.Append(usageStatsResult);
			}

			// For example, with both flags false and ToXml returning null, the length is 0 and the
			// method returns null.
			if(packetContents.Length > 0) {
				StringBuilder requestdata = new StringBuilder();
				requestdata.Append("<jobClockNET schemaID=\"100\">");
				requestdata.Append(GetCommandActivityXml());
				requestdata.Append(GetAuthenticationXml());
				requestdata.Append("<packet ");
				requestdata.Append(GetPacketValidationAttribute());
				requestdata.Append(" createdDate=\"");
				requestdata.Append(FormatXml.FormatDateTime(DateTime.UtcNow));
				requestdata.Append("\">");
				requestdata.Append(GetDeviceXml());
				requestdata.Append(GetApplicationXml());
				requestdata.Append(packetContents);
				requestdata.Append("</packet>");
				requestdata.Append("</jobClockNET>");
				return requestdata;
			}

			return null;
        }

		/// <summary>
		/// Uses the same envelope as the upload but with no packet contents, and it always returns
		/// a builder.
		/// </summary>
		public static StringBuilder GetRefreshRequestXml()
		{
			StringBuilder requestdata = new StringBuilder();
			requestdata.Append("<jobClockNET schemaID=\"100\">");
			requestdata.Append(GetCommandGetRefreshXml());
			requestdata.Append(GetAuthenticationXml());
			requestdata.Append("<packet ");
			requestdata.Append(GetPacketValidationAttribute());
			requestdata.Append(" createdDate=\"");
			requestdata.Append(FormatXml.FormatDateTime(DateTime.UtcNow));
			requestdata.Append("\">");
			requestdata.Append(GetDeviceXml());
			requestdata.Append(GetApplicationXml());
			requestdata.Append("</packet>");
			requestdata.Append("</jobClockNET>");
			return requestdata;
		}
	}
}
