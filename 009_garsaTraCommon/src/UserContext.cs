/*
 * Holds process-wide static state shared by all callers: the logged-in user id, which is
 * Guid.Empty until set, and the collector type, which defaults to PC.
 */
using System;
namespace garsaTra.Common
{
	public class UserContext
	{
		private static Guid _loggedInUser = Guid.Empty;

		private static CollectorType _deviceType = CollectorType.PC;

		public static Guid LoggedInUser
		{
			get
			{
				return _loggedInUser;
			}
			set
			{
				_loggedInUser = value;
			}
		}

		public static CollectorType DeviceType
		{
			get
			{
				return _deviceType;
			}
			set
			{
				_deviceType = value;
			}
		}

		public static string DeviceName
		{
			get
			{
               string machineName = Environment.MachineName;
				// The name becomes DOMAIN\MACHINE when a domain name is present.
				if (Environment.UserDomainName.Trim().Length > 0)
				{
					machineName = string.Format("{0}\\{1}", Environment.UserDomainName, Environment.MachineName);

				}
				return machineName;
               
			}
		}
	}
}
