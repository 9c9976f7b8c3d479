/*
 * Turns the numeric error codes from Constants into messages for the user and formats timestamps
 * relative to the current day. Several codes share one message, and any code not listed falls back
 * to a generic message. Many of the messages name the support number.
 */
using System;

namespace SyncCenter
{
	public static class Misc
	{
		/// <summary>
		/// Has the same value as Constants.SUPPORT_PHONE_NUMBER but is a separate literal, so
		/// changing one does not change the other.
		/// </summary>
		public const string SUPPORT_TEL = "555-555-0100";

		public static string ErrorMessageForCode(int errorCode)
		{
			// No error yields null rather than text, so a caller gets a message only when there is
			// something to report.
			if (errorCode == Constants.ERROR_NONE)
				return null;
			
			string errorMessage = null;
			
			switch (errorCode)
			{
				case Constants.ERROR_CONNECT_FAILED:
					errorMessage = String.Format("Unable to reach the server. If this problem continues please contact support at {0}", SUPPORT_TEL);
					break;
				case Constants.ERROR_NO_COVERAGE:
					errorMessage = String.Format("There is insufficient coverage to make a connection. Please try again later");
					break;
				case Constants.ERROR_XML_WRITE:
					errorMessage = String.Format("Data could not be prepared for sending. Please contact support at {0}", SUPPORT_TEL);
					break;
				case Constants.ERROR_XML_PARSE:
					errorMessage = String.Format("Response from Cloud Service could not be parsed. Please contact support at {0}", SUPPORT_TEL);
					break;
				case Constants.ERROR_SAVING:
				case Constants.ERROR_PACKET_PARSE:
					errorMessage = String.Format("Update data from your office could not be processed. Please contact support at {0}", SUPPORT_TEL);
					break;
				case Constants.ERROR_LOGIN_FAILED:
					errorMessage = "Cloud Service email or password is incorrect. Verify settings and try again";
					break;
				case Constants.ERROR_OLD_REFRESH:
					errorMessage = "Your office must upgrade their TimeSummit software to work with MitaTo Mobile";
					break;
				case Constants.ERROR_NO_REFRESH_FILE:
					errorMessage = "Your office must first setup Cloud Service within TimeSummit before you can sync MitaTo Mobile";
					break;
				case Constants.ERROR_IP_NOT_PERMITTED:
					errorMessage = "Your IP address is not permitted to access the selected Cloud Service server";
					break;
				case Constants.ERROR_USER_ACCOUNT_DISABLED:
					errorMessage = "User account disabled. Please contact your office for assistance";
					break;
				case Constants.ERROR_COMPANY_ACCOUNT_DISABLED:
					errorMessage = "Company account disabled. Please contact your office for assistance";
					break;
				// Server-side validation and processing codes all map to this one message.
				case Constants.ERROR_ADDING_ACTIVITY:
				case Constants.ERROR_NO_ACTIVITY_XML:
				case Constants.ERROR_MISSING_PACKET_SECTION:
				case Constants.ERROR_WITH_REFRESH:
				case Constants.ERROR_XSD_EXCEPTION:
				case Constants.ERROR_MISSING_SCHEMA_ID:
				case Constants.ERROR_MISSING_COMMAND_SECTION:
				case Constants.ERROR_MISSING_AUTH_SECTION:
				case Constants.ERROR_MISSING_DEVICE_SECTION:
				case Constants.ERROR_MISSING_APP_SECTION:
				case Constants.ERROR_PACKET_VALIDATION:
				case Constants.ERROR_UNKNOWN_SERVER_ERROR:
				case Constants.ERROR_PARAMETER:
				case Constants.ERROR_COMPRESSION_INVALID_XML:
					errorMessage = String.Format("Your records couldn't be validated by Cloud Service. Please contact support at {0}", SUPPORT_TEL);
					break;
				case Constants.ERROR_HTTP_INVALID_REQUEST:
				case Constants.ERROR_HTTP_NOT_FOUND:
				case Constants.ERROR_HTTP_TOO_MUCH_DATA:
				case Constants.ERROR_HTTP_SERVER_ERROR:
					errorMessage = String.Format("An error occurred while communicating with the server. Please contact support at {0}", SUPPORT_TEL);
					break;
				// Reached by codes with no case of their own, for example ERROR_UNKNOWN,
				// ERROR_PIN_INVALID and ERROR_CRUMB_ERROR.
				default:
					errorMessage = String.Format("An error has occurred. Please contact support at {0}", SUPPORT_TEL);
					break;
			}
			return errorMessage;
		}
		
		public static string NiceDateTime(DateTime dt)
		{
			// Compares the calendar date with the local current date. A same-day value gives
			// "today at" plus the short time. Any other date uses the month-day pattern, e.g.
			// "March 3 at 2:05 PM" under en-US. Both patterns follow the current culture.
			if (dt.Year == DateTime.Now.Year &&
			    dt.Month == DateTime.Now.Month &&
			    dt.Day == DateTime.Now.Day)
			{
				return "today at " + dt.ToString("t");
			}
			return dt.ToString("m") + " at " + dt.ToString("t");
		}
	}
}
