/*
 * Reports which mobile-clock add-ons are licensed, each through SerialNumber.IsValid on its own
 * application name. A property caches its result only once it is true. A false result is looked up
 * again on every read, so a licence added while the program runs is picked up, and Installed can
 * short-circuit after the first licensed platform.
 */
using garsaTra.Common;
using garsaTra.Common.ExtensionMethods;
using Ionic.Zip;

namespace garsaTra
{
	public class PocketClock
	{
		/// <summary>
		/// Each flag stays false until its licence check succeeds, and after that it is never
		/// cleared.
		/// </summary>
		private static bool _palm;
		private static bool _windowsMobile;
		private static bool _blackBerry;
		private static bool _iPhone;
		private static bool _android;
		private static bool _windowsPhone;

		/// <summary>
		/// Evaluated in order and stops at the first true, so later platforms may not be queried at
		/// all.
		/// </summary>
		public static bool Installed
		{
			get
			{
				return (Palm ||
						WindowsMobile ||
						BlackBerry ||
						iPhone ||
						Android ||
						WindowsPhone);
			}
		}

		public static bool Palm
		{
			get
			{
				// Only a false value triggers a database check, so unlicensed platforms cost a
				// lookup each time they are read.
				if (!_palm)
				{
					using (SerialNumber sn = new SerialNumber())
					{
						_palm = sn.IsValid("PCLK");
					}
				}
				return _palm;
			}
		}

		public static bool WindowsMobile
		{
			get
			{
				if (!_windowsMobile)
				{
					using (SerialNumber sn = new SerialNumber())
					{
						_windowsMobile = sn.IsValid("PCLKG");
					}
				}
				return _windowsMobile;
			}
		}
		
		public static bool BlackBerry
		{
			get
			{
				if (!_blackBerry)
				{
					using (SerialNumber sn = new SerialNumber())
					{
						_blackBerry = sn.IsValid("BBPKG");
					}
				}
				return _blackBerry;
			}
		}

		public static bool iPhone
		{
			get
			{
				if (!_iPhone)
				{
					using (SerialNumber sn = new SerialNumber())
					{
						_iPhone= sn.IsValid("IPPKG");
					}
				}
				return _iPhone;
			}
		}

		public static bool Android
		{
			get
			{
				if (!_android)
				{
					using (SerialNumber sn = new SerialNumber())
					{
						_android = sn.IsValid("ANDPKG");
					}
				}
				return _android;
			}
		}

		public static bool WindowsPhone
		{
			get
			{
				if (!_windowsPhone)
				{
					using (SerialNumber sn = new SerialNumber())
					{
						_windowsPhone = sn.IsValid("WPPKG");
					}
				}
				return _windowsPhone;
			}
		}
	}
}
