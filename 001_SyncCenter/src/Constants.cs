using System;

namespace SyncCenter
{
	/// <summary>
	/// Error codes come from three sources: local failures (100s), server message ids (200s, parsed
	/// from the id attribute of an Error message in CheckResponseForErrors) and HTTP status codes
	/// (400s and 500s). Misc.ErrorMessageForCode turns each one into user text.
	/// </summary>
	public class Constants
	{
		// Notification kinds
		public const int NOTIFICATION_KIND_INFO = 0;
		public const int NOTIFICATION_KIND_NOTIFY = 1;
		public const int NOTIFICATION_KIND_ERROR = 2;
		
		// Error levels
		public const int ERROR_NONE                      = 0; // Check first error flag, 0 is no error
		public const int ERROR_CONNECT_FAILED            = 100; // From OutcomeEventArgs, connecting error occured
		public const int ERROR_PIN_INVALID               = 101; // From OutcomeEventArgs, GET incoming PIN If connection not successful
		public const int ERROR_NO_COVERAGE               = 102;
		public const int ERROR_XML_PARSE                 = 103; // GETListenerShowAdd if parse fails
		public const int ERROR_UNKNOWN                   = 104; // CallService, any error that we handle
		public const int ERROR_XML_WRITE                 = 105; // CallService, saving incoming XML file
		public const int ERROR_SAVING                    = 106; // CallService and HandleIncomingXML, parse fails								  
		public const int ERROR_PACKET_PARSE              = 107;

		/// <summary>
		/// The 200-range values are compared directly with the numeric id the server sends.
		/// Renumbering one breaks the mapping of that server error to its message.
		/// </summary>
		public const int ERROR_LOGIN_FAILED              = 200; // From OutcomeEventArgs, wrong email or password
		public const int ERROR_OLD_REFRESH               = 205; // Refresh file only contains old tables
		public const int ERROR_MISSING_SCHEMA_ID         = 209; // New error codes from errors.xml
		public const int ERROR_MISSING_COMMAND_SECTION   = 210;
		public const int ERROR_MISSING_AUTH_SECTION      = 211;
		public const int ERROR_MISSING_DEVICE_SECTION    = 212;
		public const int ERROR_MISSING_APP_SECTION       = 213;
		public const int ERROR_PACKET_VALIDATION         = 214;
		public const int ERROR_NO_ACTIVITY_XML           = 202; // UI404 from CSTimeClient and server 202 from activityguid
		public const int ERROR_MISSING_PACKET_SECTION    = 203; // UI304 from CSTimeClient and server 203 from check xml
		public const int ERROR_XSD_EXCEPTION             = 208;
		public const int ERROR_UNKNOWN_SERVER_ERROR      = 215;
		public const int ERROR_NO_REFRESH_FILE           = 216; // Server has no client tables populated yet
		public const int ERROR_WITH_REFRESH              = 204; // server error when creating refresh file
		public const int ERROR_ADDING_ACTIVITY           = 201; // error when adding activity file
		public const int ERROR_PARAMETER                 = 217; // parameter passed was not valid
		public const int ERROR_COMPRESSION_INVALID_XML   = 218; // compression received invalid xml
		public const int ERROR_IP_NOT_PERMITTED          = 219; // From server, caller is not in allowed IP list
		public const int ERROR_COMPANY_ACCOUNT_DISABLED  = 220; // From server, company account is disabled
		public const int ERROR_USER_ACCOUNT_DISABLED     = 221; // From server, user account is disabled
		
		/// <summary>
		/// Neither of these has a case in ErrorMessageForCode, so both get the generic default
		/// message.
		/// </summary>
		public const int ERROR_CRUMB_ERROR				 = 206;
		public const int STATUS_CRUMBS_ADDED 			 = 207;

		// Web errors
		public const int ERROR_HTTP_INVALID_REQUEST      = 400;
		public const int ERROR_HTTP_NOT_FOUND            = 404;
		public const int ERROR_HTTP_TOO_MUCH_DATA        = 413;
		public const int ERROR_HTTP_SERVER_ERROR         = 500;

		// Server
		public const int GATEWAY_SERVER_LIVE             = 0; // live server
		public const int GATEWAY_SERVER_TEST             = 1; // test server
		public const int GATEWAY_SERVER_DEV              = 2; // development server
		public const int GATEWAY_SERVER_CUSTOM  		 = 3; // undefined server

		public const int GATEWAY_SECURITY_HTTPS          = 0;
		public const int GATEWAY_SECURITY_HTTP           = 1;

		/// <summary>
		/// Same number as Misc.SUPPORT_TEL, which is the one the error messages use. Change both
		/// together.
		/// </summary>
		public const string SUPPORT_PHONE_NUMBER = "555-555-0100";
		
		/// <summary>
		/// Release entries are matched to modules by GUID in
		/// UpdateHelper.GetLatestReleaseForModule.
		/// </summary>
		public static Guid MODULE_GUID_SYNC_CENTER = new Guid("483F90BF-77D0-4E10-AFD1-826CE46B5DB3");
	}
}
