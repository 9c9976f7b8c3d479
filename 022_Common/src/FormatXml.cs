using System;

namespace Common
{
	public static class FormatXml
	{
		// Sortable local time with no zone, e.g. "2009-03-03T02:05:09", built field by field so the
		// culture does not matter.
		public static string FormatDateTime(DateTime dt)
		{
			return String.Format("{0:D4}-{1:D2}-{2:D2}T{3:D2}:{4:D2}:{5:D2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
		}
	}
}
