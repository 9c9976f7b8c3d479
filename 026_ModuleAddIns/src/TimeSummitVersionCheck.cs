using System;

namespace ModuleAddIns
{
	public class TimeSummitVersionCheck
	{
		/// <summary>
		/// A Major below 3 is compared with the second argument; anything else with the third.
		/// Comparison uses Version component ordering.
		/// </summary>
		public static bool VersionIsAtLeast(Version timeSummitVersion, Version minEnterpriseVersion, Version minProVersion)
		{
			// For TimeSummit Enterprise, the 1st digit (the Major version) is always < 3.
			if (timeSummitVersion.Major < 3)
			{
				return timeSummitVersion >= minEnterpriseVersion;
			}

			return timeSummitVersion >= minProVersion;
		}
	}
}
